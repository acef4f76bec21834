    /// <summary>
    /// Holds two shared string constants, Arrow and Target.
    /// </summary>
    public class Tags
    {
        public const string arrow = "Arrow";
        public const string target = "Target";
    }
