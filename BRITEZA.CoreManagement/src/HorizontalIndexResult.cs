/*
 * Carries computed index values together with the color, line style and width used to draw them.
 * No constructor sets defaults, so LineWidth starts at 0 and IndexColor at Color.Empty, unlike the
 * white, width-1 defaults of HorizontalIndex.
 */
using BRITEZA.IndexCenterCore.Common;
using System.Drawing;

namespace BRITEZA.CoreManagement
{
    public class HorizontalIndexResult
    {
        TransferDataItem[] indexValues;
        Color indexColor;
        LineStyle style;
        int width;

        public TransferDataItem[] IndexValues
        {
            get { return indexValues; }
            set { indexValues = value; }
        }

        public Color IndexColor
        {
            get { return indexColor; }
            set { indexColor = value; }
        }

        public LineStyle Style
        {
            get { return style; }
            set { style = value; }
        }

        public int LineWidth
        {
            get { return width; }
            set { width = value; }
        }

    }
}
