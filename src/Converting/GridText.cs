using System.Collections.Generic;

namespace Docs.Excel.Converting {
    /// <summary>
    /// Una lista di testo con il font corrispondente a ciascun testo
     //an texts list with a corresponding font type to each text
    /// </summary>
    internal class GridText {

        /// <summary>
        /// TextList and FontList are parallel lists, so the font at an index formats the text at
        /// the same index. Add keeps them aligned, and changing one list directly breaks the
        /// pairing.
        /// </summary>
        public List<string> TextList;
        public List<ExcelCellFont> FontList;

        /// <summary>
        /// Crea una nuova GridText
        /// </summary>
        public GridText() {
            TextList = new List<string>();
            FontList = new List<ExcelCellFont>();
        }

        /// <summary>
        /// Aggiunge un elemento alla lista
        /// </summary>
        /// <param name="text"></param>
        /// <param name="font"></param>
        public void Add(string text, ExcelCellFont font) {
            TextList.Add(text);
            FontList.Add(font);
        }

        /// <summary>
        /// Scrive il testo 
        /// </summary>
        public void WriteText(RichTextString richString) {
            // Runs are appended in order, each with its own font.
            for (int i = 0; i < this.TextList.Count; i++) {
                richString.Add(this.TextList[i], this.FontList[i]);
            }
        }

        /// <summary>
        /// Costruisce la stringa di testo
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // Joins the runs with no separator and drops the fonts. An empty list gives
            // string.Empty.
            string text = string.Empty;
            for (int i = 0; i < this.TextList.Count; i++) {
                text += this.TextList[i];
            }

            return text;
        }

        /// <summary>
        /// Restituisce il numero di elementi della lista
        /// </summary>
        public int Count {
            get { return TextList.Count; }
        }
    }
}
