namespace BasicControls
{
    public enum StringMatchingMethod
    {
        /// <summary>Matches by whole words contained in StringCollection (do not use wildcards).</summary>
        ByWords,
        /// <summary>Matches the specified string using no wildcards.</summary>
        NoWildcards,
        /// <summary>Matches the specified string converting wildcards in regex.</summary>
        UseWildcards,
        /// <summary>Regex matches the specified string.</summary>
        UseRegexs
    }

    public enum LineNumberStyle
    {
        None,
        OffsetColors,
        Boxed
    }
}
