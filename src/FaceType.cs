/// <summary>
/// Face states: idle, surprise and sleep.
/// </summary>
public enum FaceType
{
    Idle,
    Surprise,
    Sleep
}
