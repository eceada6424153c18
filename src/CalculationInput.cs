/*
 * Holds alignment inputs as plain get/set properties over private doubles, stored as given without
 * validation. AutoSagValue derives a sag from the absolute S2M through a piecewise-linear table in
 * DoubleAutoSagValue and halves it. Nothing is cached, so the sag always reflects the current S2M.
 */
using UnityEngine;

public class CalculationInput
{
	
	public CalculationInput() { }
	
	public double S2M 
	{
		get
		{
			return s2m;
		}
		set
		{
			s2m = value;
		}
	}
	
	public double C2M
	{
		get
		{
			return c2m;
		}
		set
		{
			c2m = value;
		}
		
	}
	
	public double M2F
	{
		get
		{
			return m2f;
		}
		set
		{
			m2f = value;
		}
	}
	
	public double F2F
	{
		get 
		{
			return f2f;
		}
		set 
		{
			f2f = value;
		}
	}
	
	public double SagS
	{
		get
		{
			return sagS;
		}
		set
		{
			sagS = value;
		}
	}
	
	public double SagM
	{
		get
		{
			return sagM;
		}
		set
		{
			sagM = value;
		}
	}
	
	public double SHorizontal
	{
		get 
		{
			return sHorizontal;
		}
		set
		{
			sHorizontal = value;
		}
	}
	
	public double MHorizontal
	{
		get
		{
			return mHorizontal;
		}
		set
		{
			mHorizontal = value;
		}
	
	}

	public double SVertical
	{
		get
		{
			return sVertical;
		}
		set
		{
			sVertical = value;
		}
	}
	
	public double MVertical
	{
		get
		{
			return mVertical;
		}
		set
		{
			mVertical = value;
		}
	}
	
	/// <summary>
	/// The table result is halved; e.g. S2M 65 gives 0.0125 from the table and returns 0.00625.
	/// </summary>
	public double AutoSagValue()
	{
		return (DoubleAutoSagValue() / 2);
	}
	
	/// <summary>
	/// Returns 0 below 50 and a flat 0.010 up to 60. Above that, linear segments 10 wide run up to
	/// 180 and 5 wide up to 220, and every value from 220 upward gets 0.170. Each segment starts
	/// where the previous one ends, so the only jump is from 0 to 0.010 at 50.
	/// </summary>
	private double DoubleAutoSagValue()
	{
		double distance = s2m;
		
		// Negative distances are mirrored, so -150 and 150 both give 0.070.
		if (distance < 0)
			distance = -distance;
			
		// Ranges are half-open, so a breakpoint uses the upper segment; e.g. 70 gives 0.015. A NaN
		// fails every comparison and falls through to 0.170.
		if (distance < 50)
			return 0;
		else if (distance >= 50 && distance < 60)
			return 0.010;
		else if (distance >= 60 && distance < 70)
			return linearInterpolation(distance,60.0,70.0,0.010,0.015);
		else if (distance >= 70 && distance < 80)
			return linearInterpolation(distance,70,80,0.015,0.020);
		else if (distance >= 80 && distance < 90)
			return linearInterpolation(distance,80,90,0.020,0.025);
		else if (distance >= 90 && distance < 100)
			return linearInterpolation(distance,90,100,0.025,0.030);
		else if (distance >= 100 && distance < 110)
			return linearInterpolation(distance,100,110,0.030,0.035);
		else if (distance >= 110 && distance < 120)
			return linearInterpolation(distance,110,120,0.035,0.040);
		else if (distance >= 120 && distance < 130)
			return linearInterpolation(distance,120,130,0.040,0.050);
		else if (distance >= 130 && distance < 140)
			return linearInterpolation(distance,130,140,0.050,0.060);
		else if (distance >= 140 && distance < 150)
			return linearInterpolation(distance,140,150,0.060,0.070);
		else if (distance >= 150 && distance < 160)
			return linearInterpolation(distance,150,160,0.070,0.080);
		else if (distance >= 160 && distance < 170)
			return linearInterpolation(distance,160,170,0.080,0.090);
		else if (distance >= 170 && distance < 180)
			return linearInterpolation(distance,170,180,0.090,0.100);
		else if (distance >= 180 && distance < 185)
			return linearInterpolation(distance,180,185,0.100,0.105);
		else if (distance >= 185 && distance < 190)
			return linearInterpolation(distance,185,190,0.105,0.115);
		else if (distance >= 190 && distance < 195)
			return linearInterpolation(distance,190,195,0.115,0.120);
		else if (distance >= 195 && distance < 200)
			return linearInterpolation(distance,195,200,0.120,0.130);
		else if (distance >= 200 && distance < 205)
			return linearInterpolation(distance,200,205,0.130,0.140);
		else if (distance >= 205 && distance < 210)
			return linearInterpolation(distance,205,210,0.140,0.150);
		else if (distance >= 210 && distance < 215)
			return linearInterpolation(distance,210,215,0.150,0.160);
		else if (distance >= 215 && distance < 220)
			return linearInterpolation(distance,215,220,0.160,0.170);
		else
			return 0.170;
	}
	
	/// <summary>
	/// Maps inputValue linearly from the bounds onto the outputs; e.g. 187 on 185..190 gives 0.105
	/// + 0.010*2/5 = 0.109. Callers always pass distinct bounds.
	/// </summary>
	private double linearInterpolation(double inputValue, double minBound, double maxBound, double minOutput, double maxOutput)
	{
		return (minOutput + (maxOutput - minOutput) * (inputValue - minBound) / (maxBound - minBound));
	}
	
	/// <summary>
	/// The horizontal and vertical offsets are left out of the text.
	/// </summary>
	public override string ToString ()
	{
		return string.Format ("[Calculation: S2M={0}, C2M={1}, M2F={2}, F2F={3}, SagS={4}, SagM={5}]", s2m, c2m, m2f, f2f, sagS, sagM);
	}
	

	/// <summary>
	/// All fields start at 0, so AutoSagValue on a fresh instance returns 0.
	/// </summary>
	private double s2m;
	private double c2m;
	private double m2f;
	private double f2f;
	
	private double sagS;
	private double sagM;
	
	private double sHorizontal;
	private double mHorizontal;
	
	private double sVertical;
	private double mVertical;
}
