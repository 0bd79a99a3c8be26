namespace IAmDeadAgain
{
    /// <summary>
    /// The four compass headings the camera can face.
    /// </summary>
    public enum Orientation
    {
        East,
        South,
        West,
        North
    }
}
