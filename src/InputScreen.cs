/*
 * Base for screens that take a numeric entry: it holds the value in millimetres and its text form,
 * both freely settable. Subclasses supply the allowed minimum and maximum and may override
 * DisplayMils, which returns false by default.
 */
using UnityEngine;

public abstract class InputScreen : DisplayScreen
{
    protected double distanceMm;
    protected string distanceString;

    public bool measurementTaken;
	public bool willClearEntryIfNumpadButtonIsPressed;		// Indicates that we are still in the initial state of entering numbers

    public InputScreen(DisplayScreenId id, GameObject target)
        : base(id, target)
    { }

    public double DistanceMm
    {
        get { return distanceMm; }
        set { distanceMm = value;  }
    }

	public string DistanceString
	{
		get { return distanceString; }
		set { distanceString = value; }
	}

	public abstract double MaxValue();

	public abstract double MinValue();

    public virtual bool DisplayMils() { 
		return false; 
	}
}
