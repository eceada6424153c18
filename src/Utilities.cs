/*
 * A length-unit enum whose default value, 0, is UNKNOWN, and an empty class.
 */
using UnityEngine;

public enum LengthUnit
{
    UNKNOWN,
    METRIC,
    IMPERIAL
}

public class Utilities
{
}
