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
		double tempValue = s2m;
		
		// Negative distances are mirrored, so -150 and 150 both give 0.070.
		if (tempValue < 0)
			tempValue = -tempValue;
			
		// Ranges are half-open, so a breakpoint uses the upper segment; e.g. 70 gives 0.015. A NaN
		// fails every comparison and falls through to 0.170.
		if (tempValue < 50)
			return 0;
		else if (tempValue >= 50 && tempValue < 60)
			return 0.010;
		else if (tempValue >= 60 && tempValue < 70)
			return linearInterpolation(tempValue,60.0,70.0,0.010,0.015);
		else if (tempValue >= 70 && tempValue < 80)
			return linearInterpolation(tempValue,70,80,0.015,0.020);
		else if (tempValue >= 80 && tempValue < 90)
			return linearInterpolation(tempValue,80,90,0.020,0.025);
		else if (tempValue >= 90 && tempValue < 100)
			return linearInterpolation(tempValue,90,100,0.025,0.030);
		else if (tempValue >= 100 && tempValue < 110)
			return linearInterpolation(tempValue,100,110,0.030,0.035);
		else if (tempValue >= 110 && tempValue < 120)
			return linearInterpolation(tempValue,110,120,0.035,0.040);
		else if (tempValue >= 120 && tempValue < 130)
			return linearInterpolation(tempValue,120,130,0.040,0.050);
		else if (tempValue >= 130 && tempValue < 140)
			return linearInterpolation(tempValue,130,140,0.050,0.060);
		else if (tempValue >= 140 && tempValue < 150)
			return linearInterpolation(tempValue,140,150,0.060,0.070);
		else if (tempValue >= 150 && tempValue < 160)
			return linearInterpolation(tempValue,150,160,0.070,0.080);
		else if (tempValue >= 160 && tempValue < 170)
			return linearInterpolation(tempValue,160,170,0.080,0.090);
		else if (tempValue >= 170 && tempValue < 180)
			return linearInterpolation(tempValue,170,180,0.090,0.100);
		else if (tempValue >= 180 && tempValue < 185)
			return linearInterpolation(tempValue,180,185,0.100,0.105);
		else if (tempValue >= 185 && tempValue < 190)
			return linearInterpolation(tempValue,185,190,0.105,0.115);
		else if (tempValue >= 190 && tempValue < 195)
			return linearInterpolation(tempValue,190,195,0.115,0.120);
		else if (tempValue >= 195 && tempValue < 200)
			return linearInterpolation(tempValue,195,200,0.120,0.130);
		else if (tempValue >= 200 && tempValue < 205)
			return linearInterpolation(tempValue,200,205,0.130,0.140);
		else if (tempValue >= 205 && tempValue < 210)
			return linearInterpolation(tempValue,205,210,0.140,0.150);
		else if (tempValue >= 210 && tempValue < 215)
			return linearInterpolation(tempValue,210,215,0.150,0.160);
		else if (tempValue >= 215 && tempValue < 220)
			return linearInterpolation(tempValue,215,220,0.160,0.170);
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
