/*
 * Models one app screen as an enum id, a scene object and a camera position, with subclasses
 * adding behaviour. Equality and hashing use only the id, so two screens with the same id compare
 * equal even if their types or targets differ.
 */
using System;
using UnityEngine;

public enum DisplayScreenId 
	{
		Start, S2M, C2M, M2F, F2F, MachineName,
		SagInfo,
		SagS, SagM,
		Review,
		Dials9oclock, Dials9to3oclock, Dials3oclock, 
		DialsInputSHorizontal, DialsInputMHorizontal, 
		Dials12oclock ,
		DialsInputSVertical ,DialsInputMVertical,
		Result,
		Shims,
		Dials12to3oclock,
		AdjustMotorRepeat,
		};

public abstract class DisplayScreen 
{
	/// <summary>
	/// Starting camera position for every screen; subclass constructors run after this one and may
	/// overwrite cameraPosition.
	/// </summary>
	private static Vector3 defaultPosition = new Vector3(31.4f, 36, -65.1f);

	protected GameObject target;
	protected DisplayScreenId id;
	protected Vector3 cameraPosition;

	public DisplayScreen(DisplayScreenId id, GameObject target)
	{
		this.id = id;
		this.target = target;

		cameraPosition = defaultPosition;
	}

    public GameObject Target
    {
        get { return target; }
    }

    public DisplayScreenId Id
    {
        get { return id; }
    }

	public Vector3 CameraPosition
	{
		get { return cameraPosition; }
	}
	
	/// <summary>
	/// Any non-DisplayScreen, including null, gives false.
	/// </summary>
	public override bool Equals(object obj)
    {
        if (obj is DisplayScreen)
        {
            return id == ((DisplayScreen)obj).id;
        }
        return false;
    }

	public override int GetHashCode()
	{
		return id.GetHashCode();
	}

	public override string ToString()
	{
		return string.Format("[DisplayScreen: id={0}, Type={1}, CameraPosition={2}]", id.ToString(), GetType().ToString(), CameraPosition);
	} 
}
