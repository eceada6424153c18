/// <summary>
/// Computes eight values once in the constructor from a CalculationInput and exposes them through
/// read-only properties. Vertical values subtract SagM and SagS from the M and S readings first,
/// while horizontal values use the raw readings. Each offset comes from one straight line that
/// equals minus the S reading at distance 0 and the M reading at distance S2M. That line is then
/// evaluated at other distances.
/// </summary>
public class CalculationResult
{
    private double verticalAngleError;
    private double horizontalAngleError;
    private double verticalOffsetError;
    private double horizontalOffsetError;
    private double frontVertical;
    private double rearVertical;
    private double frontHorizontal;
    private double rearHorizontal;

    public CalculationResult (CalculationInput c)
    {
        // A zero S2M would divide by zero, so this returns early and leaves every value at 0.0.
        if (c.S2M == 0.0) {
            return;
        }
        var mv = c.MVertical - c.SagM;
        var sv = c.SVertical - c.SagS;
        // Slope times 100. For example, mv=0.3, sv=0.1 and S2M=200 give 0.4/200*100 = 0.2.
        verticalAngleError = (mv + sv) / c.S2M * multiplicationFactor;
        horizontalAngleError = (c.MHorizontal + c.SHorizontal) / c.S2M * multiplicationFactor;
        // Evaluated at S2M - C2M. A C2M of 0 yields mv, and a C2M equal to S2M yields -sv.
        verticalOffsetError = - sv + (mv + sv) / c.S2M * (c.S2M - c.C2M);
        horizontalOffsetError = - c.SHorizontal + (c.MHorizontal + c.SHorizontal) / c.S2M * (c.S2M - c.C2M);
        // Front is evaluated at S2M + M2F, and rear lies a further F2F along the same line.
        frontVertical = - sv + (mv + sv) / c.S2M * (c.S2M + c.M2F);
        rearVertical = - sv + (mv + sv) / c.S2M * (c.S2M + c.M2F + c.F2F);
        frontHorizontal = - c.SHorizontal + (c.MHorizontal + c.SHorizontal) / c.S2M * (c.S2M + c.M2F);
        rearHorizontal = - c.SHorizontal + (c.MHorizontal + c.SHorizontal) / c.S2M * (c.S2M + c.M2F + c.F2F);
    }

    private static readonly double multiplicationFactor = 100.0;

    public double VerticalAngleError {
        get {
            return verticalAngleError;
        }
    }

    public double HorizontalAngleError {
        get {
            return horizontalAngleError;
        }
    }

    public double VerticalOffsetError {
        get {
            return verticalOffsetError;
        }
    }

    public double HorizontalOffsetError {
        get {
            return horizontalOffsetError;
        }
    }

    public double FrontVertical {
        get {
            return frontVertical;
        }
    }

    public double RearVertical {
        get {
            return rearVertical;
        }
    }

    public double FrontHorizontal {
        get {
            return frontHorizontal;
        }
    }

    public double RearHorizontal {
        get {
            return rearHorizontal;
        }
    }

    public override string ToString ()
    {
        // Only the four error values are printed, not the front and rear values.
        return string.Format ("[CalculationResult: VerticalAngleError={0}, HorizontalAngleError={1}, VerticalOffsetError={2}, HorizontalOffsetError={3}]", verticalAngleError, horizontalAngleError, verticalOffsetError, horizontalOffsetError);
    }
}
