namespace MonoGame.FourEngine.Resources
{
    /// <summary>
    /// Type keys for resource registration, as the components pass them to the resource manager.
    /// </summary>
    public static class ResourceTypes
    {
        public const string Sprite = "Sprite";
        public const string Font = "Font";
        public const string Music = "Music";
        public const string Sfx = "Sfx";
    }
}
