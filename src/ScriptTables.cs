/*
 * Declares two shared static string-to-integer dictionaries, null until something assigns them.
 */
using System.Collections.Generic;

internal class ScriptTables 
{
        internal static Dictionary<string, int> 
		    LabelLines;
        internal static Dictionary<string, int>
            Counters;
		
}
