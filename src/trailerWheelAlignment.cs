using System;
/// <summary>
/// The trailer's wheels roll as WheelAlignmentScript turns them; their colliders never steer.
/// </summary>
[Serializable]
public class trailerWheelAlignment : WheelAlignmentScript
{
}
