/*
 * Wraps a stock's raw strategy result with the settings for showing it: icon and comment colors,
 * whether each is shown, the display style and position, the comment text and an icon id. No
 * constructor sets anything, so until assigned both flags start false, the colors are Color.Empty,
 * the comment and SelectedDates are null and IconId is 0.
 */
using System;
using BRITEZA.IndexCenterCore.Common;
using System.Drawing;

namespace BRITEZA.CoreManagement
{
    public class StrategyResult
    {
        private StrategyPrimitiveResult selected_dates;
        private Color commentColor;
        private Color iconColor;
        private bool showIcon;
        private bool showComment;
        private StrategyShow style;
        private string comment;
        private int iconId;
        private StrategyShowPos type;

        public StrategyPrimitiveResult SelectedDates
        {
            get { return selected_dates; }
            set { selected_dates = value; }
        }
        public Color CommentColor
        {
            get { return commentColor; }
            set { commentColor = value; }
        }
        public Color IconColor
        {
            get { return iconColor; }
            set { iconColor = value; }
        }
        public bool ShowIcon
        {
            get { return showIcon; }
            set { showIcon = value; }
        }
        public bool ShowComment
        {
            get { return showComment; }
            set { showComment = value; }
        }
        public StrategyShow ShowStyle
        {
            get { return style; }
            set { style = value; }
        }
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
        public int IconId
        {
            get { return iconId; }
            set { iconId = value; }
        }
        public StrategyShowPos Type
        {
            get { return type; }
            set { type = value; }
        }
    }
}
