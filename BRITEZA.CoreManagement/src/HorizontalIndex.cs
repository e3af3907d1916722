/*
 * Defines an index computed across a set of plates or stocks. It keeps the plate list, plate set,
 * counting method and condition that define it, the last computed values with the time of that
 * calculation, and the color, style and width used to draw it. Like the other indexes, it carries
 * a write-only password that Decryption and HasPassword check. Because AbstractIndex.Clone copies
 * through serialization, the clone gets its own copies of the plate list, condition and result
 * array.
 */
using System;
using System.Collections.Generic;
using BRITEZA.IndexCenterCore.Common;
using System.Drawing;

namespace BRITEZA.CoreManagement
{
    [Serializable]
    public class HorizontalIndex : AbstractIndex
    {
        //自相容,IndexName标识动态指数的实例
        private string password;
        private List<IndustryInfo> plateList;
        private CountingMethods countingMethod;
        private string description;
        private PlateSets plateSet;
        private Condition conditionText;
        private string indxname;
        /// <summary>
        /// This stays null until a result is assigned, because the constructor computes nothing.
        /// </summary>
        private TransferDataItem[] result;
        private Color indexColor;
        private LineStyle style;
        private int width;
        private DateTime calcTime;
        private long maxTime;
        private EmptyValue type;


        public string Password
        {
            set { password = value; }
        }

        public List<IndustryInfo> PlateList
        {
            get { return plateList; }
            set { plateList = value; }
        }
        public CountingMethods CountingMedthod
        {
            get { return countingMethod; }
            set { countingMethod = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public PlateSets PlateSet
        {
            get { return plateSet; }
            set { plateSet = value; }
        }

        public Condition ConditionText
        {
            get { return conditionText; }
            set { conditionText = value; }
        }

        public string IndexName
        {
            get { return indxname; }
            set { indxname = value; }
        }

        public TransferDataItem[] IndxResult
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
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

        /// <summary>
        /// 保存最近你一次的计算时间,主要用于动态更新
        /// </summary>
        public DateTime CalcTime
        {
            get { return calcTime; }
            set { calcTime = value; }
        }

        /// <summary>
        /// 区分/n/d
        /// </summary>
        public long MaxTime
        {
            get { return maxTime; }
            set { maxTime = value; }
        }

        public EmptyValue EmptyType
        {
            get { return type; }
            set { type = value; }
        }

        public HorizontalIndex()
        {
            plateList = new List<IndustryInfo>();
            description = "";
            plateSet = PlateSets.自选股;

            countingMethod = CountingMethods.算术平均;
            indxname = "";
            result = null;
            indexColor = Color.White;
            style = LineStyle.实线;
            width = 1;
            maxTime = 0;
            // new DateTime() equals DateTime.MinValue, so an index that was never calculated has
            // the earliest possible calculation time.
            calcTime = new DateTime();
            type = EmptyValue.默认值;
            // The condition and plate list are created here so they are never null on a new
            // instance, though their setters accept null.
            conditionText = new Condition();
        }

        public override IndexType Type
        {
            get { return IndexType.Horizontal; }
        }

        public override bool Decryption(string pwd)
        {
            // The constructor never sets the password, so it stays null until assigned. In that
            // state HasPassword is false, Decryption(null) is true and Decryption("") is false.
            return password == pwd;
        }

        /// <summary>
        /// 密码是否为空
        /// </summary>
        /// <returns></returns>
        public override bool HasPassword()
        {
            return password != null && password != "";
        }
    }
}
