/// <summary>
/// A direction: none, left or right.
/// </summary>
public enum ButtonDirection
{
    NONE,
    LEFT,
    RIGHT
}
