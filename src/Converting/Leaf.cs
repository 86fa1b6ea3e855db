using System.Collections.Generic;       //Тип List<T>
using System.Linq;
using System.Drawing;                   //Размер
using Docs.Excel.Geometry;
using Docs.Html;


namespace Docs.Excel.Converting
{
    /// <summary>
    /// Holds one block of content (text runs, a picture or table cells) together with its measured
    /// size and its starting place on the sheet.
    /// </summary>
    class Leaf
    {
        /// <summary>
        /// Стиль контейнера
        /// </summary>
        public HtmlStyle Style;
        /// <summary>
        /// Текст для вывода в контейнере
        /// </summary>
        public GridText Text;
        /// <summary>
        /// Рисунок для вывода в контейнере
        /// </summary>
        public Image Picture;
        /// <summary>
        /// Ширина контейнера
        /// </summary>
        public int availableWidth;
        /// <summary>
        /// Ширина текущей строки текста в контейнере
        /// </summary>
        public int StringWidth;
        /// <summary>
        /// Ширина и высота контейнера
        /// </summary>
        public Size LeafSize;
        /// <summary>
        /// Позиция Leaf и его отображения на рабочем листе Excel
        /// </summary>
        public Point Position;
        ///<summary>
        ///Индикатор пустого контейнера
        /// </summary>
        public bool isEmpty;
        /// <summary>
        /// Список объектов для стилизации границ ячеек таблиц, представленных в контейнере
        /// </summary>
        public List<CellDescriptor[]> TableDescriptors; 
        /// <summary>
        /// Адрес ячейки Excel с которой начинается отображение контейнера
        /// </summary>
        public string Address;
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public Leaf() { }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="style">Стиль контейнера</param>
        /// <param name="width">Ширина контейнера</param>
        public Leaf(HtmlStyle style, int width)
        {
            // The leaf starts empty, with no text, zero size and a blank address. The
            // parameterless constructor leaves Text and TableDescriptors null, so LeafType and
            // ContainSize need this constructor or those fields set first.
            Style = style;
            availableWidth = width;
            Text = new GridText();
            LeafSize = Size.Empty;
            Position = new Point();
            isEmpty = true;
            Address = string.Empty;
            TableDescriptors = new List<CellDescriptor[]>();
        }
        /// <summary>
        /// Добавление текста в контейнер
        /// </summary>
        /// <param name="textNode">HtmlText-объект, содержащий текст и стиль текста</param>
        public void AddText(Html.HtmlText textNode)
        {
            // Text whose font size is 0 or less is dropped, and the size is not recomputed.
            if(textNode.style.GridFont.Size > 0)
            {
                Text.Add(textNode.Text,StyleConverter.FontConvert(textNode.style.GridFont));
                RecountSize();
            }
        }
        /// <summary>
        /// Добавление текста в контейнер
        /// </summary>
        /// <param name="text">Текст</param>
        public void AddText(string text)
        {
            if (Style.GridFont.Size > 0)
            {
                Text.Add(text, StyleConverter.FontConvert(Style.GridFont));
                RecountSize();
            }
        }
        /// <summary>
        /// Пересчитывает параметры контейнера
        /// </summary>
        public void RecountSize()
        {          
            // The size is rebuilt from scratch over all runs on every call. StringWidth is not
            // reset between runs, so a run continues on the line of the previous one.
            LeafSize = new Size();
            StringWidth = 0;
            SizeF strSize;
            Font font;
            int lineCount = 1;

            string[] strArray;
            for (int n = 0; n < Text.Count; n++)//Для каждой строки
            {
                string TextItem = Text.TextList[n];
                // Text is split on spaces only. A line break ends the line only when "\n" stands
                // as a word of its own.
                strArray = TextItem.Split(new char[] { ' ' });
                font = StyleConverter.FontConvert(Text.FontList[n]);
                for (int i = 0; i < strArray.Length; i++)//Для каждого слова
                {
                    // Each word is measured together with its trailing space.
                    strSize = Canvas.Graphics.MeasureString(strArray[i] + " ",
                        font);
                    //Если при добавлении ширины слова выходим за пределы доступной ширины
                    //или встречен перевод строки, то перевод строки
                    if (StringWidth + (int)strSize.Width > availableWidth 
                        || strArray[i] == "\n")
                    {
                        // The wrapped line starts with this word, the height grows by that word's
                        // height, and after any wrap the width becomes the full available width.
                        StringWidth = (int)strSize.Width;
                        LeafSize.Height += (int)strSize.Height;
                        LeafSize.Width = availableWidth;
                        lineCount++;
                    }
                    else
                    {
                        // On the first line the height is that of the tallest word. Each later
                        // line adds the height of the word that starts it.
                        if (LeafSize.Height < strSize.Height)
                            LeafSize.Height = (int)strSize.Height;
                        StringWidth += (int)strSize.Width;
                    }
                }
                font.Dispose();
            }
            // Example: availableWidth 100, three words each 40 wide and 15 high. The third word
            // wraps, giving 104 by 34. Two such words on one line give 84 by 19. Empty text gives
            // 4 by 4.
            if (LeafSize.Width == 0)
                LeafSize.Width = StringWidth;
            LeafSize.Width += 4;//Зазор слева и справа по 2 пункта на контейнер
            LeafSize.Height += 4;//Зазор сверху и снизу по 2 пункта на контейнер
        }
        /// <summary>
        /// Доступная ширина контейнера
        /// </summary>
        public int AvailableWidth
        {
            get
            {
                return availableWidth;
            }
            set
            {
                // Only assignment through this property recomputes the size. Writing the field
                // availableWidth directly does not.
                availableWidth = value;
                RecountSize();
            }
        }

        public ELeafType LeafType
        {
            get
            {
                // The type is decided by precedence: table, then picture, then text. A leaf with
                // none of these but isEmpty false counts as Stylistic.
                if (TableDescriptors.Count > 0)
                   return ELeafType.Table;
                if (Picture != null)
                    return ELeafType.Image;
                if (Text.Count > 0)
                    return ELeafType.Text;
                if (!isEmpty)
                    return ELeafType.Stylistic;
                return ELeafType.Empty;
            }
        }
        /// <summary>
        /// Получает необходимый размер ячеек для размещения контейнера
        /// </summary>
        public Size ContainSize
        {
            get
            {
                if (LeafType == ELeafType.Table)
                {
                    Size retSize = new Size();
                    // The column count comes from the longest row.
                    int[] maxWidth = new int[TableDescriptors.Max(row => row.Length)];

                    //расчет размеров по строкам таблицы
                    for (int i = 0; i < TableDescriptors.Count; i++)
                    {
                        int rowHeight = 0;
                        for (int j = 0; j < TableDescriptors[i].Length; j++)
                        {
                            if (rowHeight < TableDescriptors[i][j].ContainSize.Height)
                                rowHeight = TableDescriptors[i][j].ContainSize.Height;
                            // For each column, the widest value over all rows wins. An explicit
                            // bounds width is used when set, otherwise the content width. Example:
                            // bounds 50 in one row and content 70 with zero bounds in another give
                            // the column 70.
                            if (TableDescriptors[i][j].bounds.Width == 0)
                            {
                                if (maxWidth[j] < TableDescriptors[i][j].ContainSize.Width)
                                    maxWidth[j] = TableDescriptors[i][j].ContainSize.Width;
                                continue;
                            }
                            if (maxWidth[j] < TableDescriptors[i][j].bounds.Width)
                                maxWidth[j] = TableDescriptors[i][j].bounds.Width;
                        }
                        // Each row's height is taken from its tallest cell, and the row heights are
                        // summed.
                        retSize.Height += rowHeight;
                    }
                    for (int i = 0; i < maxWidth.Length; i++)
                        retSize.Width += maxWidth[i];
                    return retSize;
                }

                if (LeafType == ELeafType.Image)
                {
                    // A picture takes its own size in pixels, whatever text the leaf also holds.
                    return Picture.Size;
                }
                return LeafSize;
            }
        }
    }
}
