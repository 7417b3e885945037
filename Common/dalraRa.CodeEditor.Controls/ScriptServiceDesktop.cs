/*
 * Fixes one script language at construction and answers which function names the editor offers and
 * whether a script passes a text check. The language only decides the spelling of the return
 * function, which is listed first among the names and required by Validate.
 */
using System.Collections.Generic;

namespace dalraRa.CodeEditor.Controls
{
    /// <summary>
    /// What the script editor knows of a script language: its functions, and a check of a script
    /// (not empty, brackets and quotes balanced, and the value handed back through the language's
    /// return function: ReturnValue(...) in VBScript, returnValue(...) in Python).
    /// </summary>
    public class ScriptServiceDesktop
    {
        public ScriptServiceDesktop(BACommonInterfacesLib.esriBAScriptLanguage language)
        {
            Language = language;
        }

        public BACommonInterfacesLib.esriBAScriptLanguage Language { get; private set; }

        private bool IsPython
        {
            get { return Language == BACommonInterfacesLib.esriBAScriptLanguage.esriBAScriptPython; }
        }

        public List<string> FunctionNames
        {
            // A new list is built on each call, so a caller may change it without affecting later
            // calls.
            get { return new List<string> { ReturnFunction, "Abs", "Round", "Min", "Max" }; }
        }

        public string ReturnFunction
        {
            get { return IsPython ? "returnValue" : "ReturnValue"; }
        }

        /// <summary>Checks the script; message tells what is wrong.</summary>
        public bool Validate(string script, out string message)
        {
            message = null;
            // The checks run in order, and the first failure sets the message; a non-null message
            // means the script is refused.
            if (string.IsNullOrWhiteSpace(script))
                message = "The script is empty.";
            else if (!Balanced(script))
                message = "Brackets or quotes don't match.";
            else if (script.IndexOf(ReturnFunction + "(", System.StringComparison.Ordinal) < 0)
                message = "The script doesn't call " + ReturnFunction + "(...).";
            return message == null;
        }

        private static bool Balanced(string script)
        {
            Stack<char> open = new Stack<char>();
            // Holds the quote that opened the current string, or '\0' outside one. Inside a
            // string, characters are skipped up to the same quote, so "f(')')" balances: the
            // quoted ) is ignored and the last ) pops the (.
            char quote = '\0';
            foreach (char c in script)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                    continue;
                }
                switch (c)
                {
                    case '"':
                    case '\'':
                        quote = c;
                        break;
                    case '(':
                    case '[':
                        open.Push(c);
                        break;
                    case ')':
                        if (open.Count == 0 || open.Pop() != '(')
                            return false;
                        break;
                    case ']':
                        if (open.Count == 0 || open.Pop() != '[')
                            return false;
                        break;
                }
            }
            // Also false when a string is left open; braces are not tracked.
            return open.Count == 0 && quote == '\0';
        }
    }
}
