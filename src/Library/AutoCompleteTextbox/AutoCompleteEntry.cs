using System.Collections.Generic;

namespace PELDEBEX.Library.AutoCompleteTextbox
{
    /// <summary>
    /// A suggestion of an <see cref="AutoCompleteTextBox"/>: the text shown and the strings that the typed text matches.
    /// </summary>
    public class AutoCompleteEntry
    {
        public AutoCompleteEntry(string displayName, params string[] matchStrings)
        {
            DisplayName = displayName;
            MatchStrings = matchStrings;
        }

        public string DisplayName { get; }

        public string[] MatchStrings { get; }

        public override string ToString()
        {
            return DisplayName;
        }
    }

    public class AutoCompleteEntryCollection : List<AutoCompleteEntry>
    {
    }
}
