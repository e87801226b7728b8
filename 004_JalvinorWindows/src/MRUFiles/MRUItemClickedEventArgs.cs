/*
 * Carries the file string of a clicked recent-files entry to click handlers, read-only after
 * construction.
 */
using System;

namespace Jalvinor.Windows.MRUFiles
{
    public class MRUItemClickedEventArgs : EventArgs
    {
        string _file;

        public MRUItemClickedEventArgs(string file)
        {
            _file = file;
        }

        public string File {get{return _file;}}
    }

}
