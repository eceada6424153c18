/*
 * The keypad's keys. A digit key's value is its digit, which Model.numpadButtonDisplay shows.
 */
public enum NumpadButton
{
	ZERO,
	ONE,
	TWO,
	THREE,
	FOUR,
	FIVE,
	SIX,
	SEVEN,
	EIGHT,
	NINE,
	POINT,
	BACKSPACE,
	C,
	POSITIVE_NEGATIVE,
	OK
}
