/*
 * Supplies two sort orders. TraceComparer orders traces by their lower-cased file name.
 * FileComparer orders files in natural order: it splits each name into runs of text and runs of
 * digits, compares digit runs as numbers and text runs as lower-cased strings, and so puts
 * "trace2" before "trace10".
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;


namespace Trace_Net
{
    public class TraceComparer : IComparer<CTrace>
    {
        #region IComparer<CTrace> Members

        /// <summary>
        /// Plain case-insensitive ordering by file name, with no special handling of numbers.
        /// </summary>
        public int Compare(CTrace x, CTrace y)
        {
            return (x.Filename.ToLower()).CompareTo(y.Filename.ToLower());
        }

        #endregion
    }

    public class FileComparer : IComparer<FileInfo>
    {
        #region IComparer<FileInfo> Members

        /// <summary>
        /// Worked example: "trace2.sor" gives the tokens "trace" and 2, and "trace10.sor" gives
        /// "trace" and 10; the first tokens match, both second tokens are numbers, and 2 &lt; 10,
        /// so x sorts first.
        /// </summary>
        public int Compare(FileInfo x, FileInfo y)
        {
            ArrayList xtokens = new ArrayList();
            ArrayList ytokens = new ArrayList();

            //Lexical analyzer to break file name into strings and numbers
            {
                string s = x.Name;
                string lexeme = "";
                string num = "";

                for (int i = 0; i < s.Length; i++)
                {
                    // A digit ends the current text run and extends the digit run; a non-digit
                    // does the reverse, so tokens alternate between strings and Int64 values.
                    if (char.IsDigit(s[i])) //This is a number
                    {
                        if (lexeme.Length > 0) xtokens.Add(lexeme);
                        lexeme = "";

                        num += s[i];
                    }
                    else //This is a string
                    {
                        if (num.Length > 0) xtokens.Add(NumToken(num));
                        num = "";

                        lexeme += s[i];
                    }

                }
                if (lexeme.Length > 0) xtokens.Add(lexeme);
                if (num.Length > 0) xtokens.Add(NumToken(num));
            }
            {
                // Same tokenizing as above, applied to the second name.
                string s = y.Name;
                string lexeme = "";
                string num = "";

                for (int i = 0; i < s.Length; i++)
                {
                    if (char.IsDigit(s[i])) //This is a number
                    {
                        if (lexeme.Length > 0) ytokens.Add(lexeme);
                        lexeme = "";

                        num += s[i];
                    }
                    else //This is a string
                    {
                        if (num.Length > 0) ytokens.Add(NumToken(num));
                        num = "";

                        lexeme += s[i];
                    }

                }
                if (lexeme.Length > 0) ytokens.Add(lexeme);
                if (num.Length > 0) ytokens.Add(NumToken(num));
            }

            // Tokens are compared pairwise up to the shorter list. A pair that differs is compared
            // as numbers when both are Int64, and otherwise as lower-cased text, so "a" against 5
            // compares "a" with "5".
            int min = Math.Min(xtokens.Count, ytokens.Count);
            for (int i = 0; i < min; i++)
                if (xtokens[i].ToString().ToLower() != ytokens[i].ToString().ToLower())
                    if (xtokens[i].GetType() == Type.GetType("System.Int64")
                        && ytokens[i].GetType() == Type.GetType("System.Int64"))
                        return ((long)xtokens[i]).CompareTo((long)ytokens[i]);
                    else
                        return (xtokens[i].ToString().ToLower()).CompareTo(ytokens[i].ToString().ToLower());
            // When every shared token matches, the lower-cased full names decide the order.
            return (x.Name.ToLower()).CompareTo(y.Name.ToLower());
        }

        private static object NumToken(string num)
        {
            long n;
            if (long.TryParse(num, out n)) return n;
            return num;
        }

        #endregion
    }
}
