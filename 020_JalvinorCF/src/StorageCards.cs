/*
 * Finds removable storage by listing directories in the file-system root that carry both the
 * Directory and Temporary attributes, minus a fixed set of excluded names. It also tests whether a
 * path lies under one of them, and every call rescans the root. CFSettingSectionCollection is the
 * typed list of CFSettingSection objects that CFAppSettings searches by name, appends to and
 * removes from.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Jalvinor.CF {
    /// <summary>
    /// A class to help find storage cards files in a CF file system.
    /// </summary>
    public abstract class StorageCards {
        /// <summary>
        /// Returns the first available storage card name (or an empty string).
        /// </summary>
        public static string GetFirstStorageCardName() {
            List<string> cards = StorageCards.GetStorageCardNames();
            // Returns an empty string, never null, when no card is found; "first" follows the
            // order that GetDirectories returns.
            return cards.Count == 0 ? string.Empty : cards[0];
        }

        /// <summary>
        /// Return a list of storage card names (or an empty list).
        /// </summary>
        public static List<string> GetStorageCardNames() {
            // Both flags must be set, so an ordinary folder without the Temporary attribute is
            // skipped.
            const FileAttributes fsAttrDir = FileAttributes.Directory | FileAttributes.Temporary;
            List<string> cards = new List<string>();
            DirectoryInfo dir = new DirectoryInfo("\\");
            foreach (DirectoryInfo dinf in dir.GetDirectories()) {
                if ((dinf.Attributes & fsAttrDir) == fsAttrDir) {
                    // These names are excluded by exact, case-sensitive match even when they carry
                    // both flags.
                    switch (dinf.Name) {
                        case "Network": break;
                        case "File Storage": break;
                        case "System Files": break;
                        case "Compact Flash": break;
                        default: cards.Add(dinf.Name); break;
                    }
                }
            }
            return cards;
        }

        /// <summary>
        /// Returns true when the supplied fName matches one of the removable storage device names. Otherwise, it returns false.
        /// </summary>
        public static bool IsRemovableStorage(string fName) {
            // Rescans the root on each call.
            List<string> cards = StorageCards.GetStorageCardNames();
            if (cards.Count > 0) {
                string cardPath = null;
                foreach (string card in cards) {
                    // Path.Combine("\\", "Storage Card") gives "\\Storage Card", which is compared
                    // with the same-length start of fName.
                    cardPath = Path.Combine("\\", card);
                    // The length guard keeps Substring from throwing on shorter paths. The
                    // comparison is ordinal and case-sensitive, so "\\storage card\\x" does not
                    // match "\\Storage Card".
                    if ((card != null) && (card.Length > 0) && (cardPath.Length <= fName.Length)) {
                        string matchStr = fName.Substring(0, cardPath.Length);
                        if (matchStr == cardPath)
                            return true;
                    }
                }
            }
            return false;
        }
    }
    #region CFSettingSectionCollection Class
    /// <summary>
    /// A collection of CFSetting sections.
    /// </summary>
    public class CFSettingSectionCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Get the specified index into the collection.
        /// </summary>
        public CFSettingSection this[int index]
        {
            get
            {
                // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the
                // underlying list.
                return (CFSettingSection)this.List[index];
            }
        }

        /// <summary>
        /// Find a section in the collection.  Returns null if not found.
        /// </summary>
        /// <param name="SectionName">The name of the section to find</param>
        /// <returns>The specified section or null</returns>
        public CFSettingSection FindSection( string SectionName )
        {
            // Linear scan that returns the first section whose name is exactly equal (ordinal,
            // case-sensitive); a null name matches only a section named null.
            foreach( CFSettingSection section in this.List )
                if( section.SectionName == SectionName )
                    return section;
            return null;
        }

        /// <summary>
        /// Add a new section to the end of the collection.
        /// </summary>
        public int Add(CFSettingSection oSection)
        {
            // Returns the new position. CollectionBase rejects null with ArgumentNullException,
            // and duplicate names are not checked.
            return this.List.Add(oSection);
        }

        /// <summary>
        /// Insert a new section into the collection.
        /// </summary>
        public void Insert(int index, CFSettingSection oSection)
        {
            List.Insert( index, oSection );
        }

        /// <summary>
        /// Remove a section from the collection.
        /// </summary>
        public void Remove(CFSettingSection oSection)
        {
            // Removes the first occurrence. CollectionBase throws ArgumentException when the
            // section is not in the list, so CFAppSettings calls this only after FindSection has
            // found the section.
            List.Remove(oSection);
        }

        /// <summary>
        /// Check to see if the collection contains the specified section.
        /// </summary>
        public bool Contains(CFSettingSection section)
        {
            return List.Contains( section );
        }
    }
    #endregion
}
