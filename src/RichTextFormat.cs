/*
 * Holds the formatting runs of a rich string as two parallel lists: the character offset where
 * each run starts and that run's font index.
 */
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// This struct is only created for internal use. Used to store the formating informatin
    /// when reading a Rich biff record. 
    /// </summary>
    internal struct RichTextFormat
    {
        public List<int> CharIndexes;
        public List<int> FontIndexes;
        public int Count;
        /// <summary>
        /// Only reserves list capacity. The lists stay empty while Count already reports
        /// NumberOfItems, so the caller must fill them.
        /// </summary>
        public RichTextFormat(int NumberOfItems)
        {
            CharIndexes = new List<int>(NumberOfItems);
            FontIndexes = new List<int>(NumberOfItems);
            Count = NumberOfItems;
        }

        /// <summary>
        /// Needs at least one run, since run 0 is read unconditionally. Runs "Hello" with font 5
        /// and " World" with font 7 give CharIndexes 0, 5 and FontIndexes 5, 7.
        /// </summary>
        public RichTextFormat(RichTextString UserRichString)
        {
            CharIndexes = new List<int>();
            FontIndexes = new List<int>();

            int CharNumber = UserRichString.ToString().Length;
            int AccRunOffset = 0;
            CharIndexes.Add(0);
            FontIndexes.Add(UserRichString.RichString[0].IndFont);
            for (int i = 0; i < (UserRichString.Count - 1); i++)
            {
                AccRunOffset += UserRichString.RichString[i]._RichString.Length;
                CharIndexes.Add(AccRunOffset);
                FontIndexes.Add(UserRichString.RichString[i + 1].IndFont);
            }

            Count = UserRichString.Count;

        }

    }
}
