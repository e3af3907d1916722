/*
 * Result types the engine hands back to callers. OutputLines carries one named output series
 * together with its line style and ARRAY/VALUE form. IndexResultSet collects those lines along
 * with painting elements and display settings. The parser creates OutputLines templates with null
 * values, and Compute builds filled copies of them. Compute then appends a KLINEElement holding
 * the close series, tagged int.MaxValue.
 */
using System;
using System.Collections.Generic;

namespace BRITEZA.IndexCenterCore.Common
{
    //输出值形态：整个序列或单个数值
    public enum Value_Type
    {
        ARRAY,
        VALUE,
        /// <summary>
        /// The aliases share the values of ARRAY and VALUE, so comparisons cannot tell them apart,
        /// and ToString of such a value may yield either name.
        /// </summary>
        Array = ARRAY,
        Single = VALUE
    }

    //线型
    public enum LineStyle
    {
        实线,
        LineNull                            //不画线
    }

    //图元类型
    public enum PaintingElementType
    {
        KLINEELEMENT
    }

    /// <summary>
    /// 图元
    /// </summary>
    public interface IPaintingElement
    {
        PaintingElementType ElementType { get; }
    }

    /// <summary>
    /// K线图元（收盘价）；计算结果最后附加的一个Tag为int.MaxValue
    /// </summary>
    public class KLINEElement : IPaintingElement
    {
        /// <summary>
        /// Keeps the caller's array itself, so later changes to that array show through Closes.
        /// </summary>
        private float[] closes;
        private int tag;

        public KLINEElement(float[] closes, int tag)
        {
            this.closes = closes;
            this.tag = tag;
        }

        public PaintingElementType ElementType
        {
            get { return PaintingElementType.KLINEELEMENT; }
        }

        public float[] Closes
        {
            get { return closes; }
        }

        /// <summary>
        /// Tag is the only member of the element that can be changed after construction.
        /// </summary>
        public int Tag
        {
            get { return tag; }
            set { tag = value; }
        }
    }

    /// <summary>
    /// 指标的一条输出线
    /// </summary>
    public class OutputLines
    {
        private string name;
        private LineStyle lineStyle;
        private Value_Type valueType;
        /// <summary>
        /// Stored as given, including null. Template lines made by the parser hold null, while
        /// result lines hold the evaluated array.
        /// </summary>
        private float[] values;

        public OutputLines(string name, LineStyle lineStyle, Value_Type valueType, float[] values)
        {
            this.name = name;
            this.lineStyle = lineStyle;
            this.valueType = valueType;
            this.values = values;
        }

        public string Name
        {
            get { return name; }
        }

        public LineStyle LineStyle
        {
            get { return lineStyle; }
        }

        public Value_Type ValueType
        {
            get { return valueType; }
        }

        //VALUE时只有一个元素
        public float[] CurrentValues
        {
            // Returns the stored array itself, which may be null.
            get { return values; }
        }

        //VALUE时为该值，ARRAY时为最后一个值
        public float CurrentValue
        {
            // A null or empty array yields NaN instead of throwing. For a 5-element array this
            // reads index 4.
            get { return (values == null || values.Length == 0) ? float.NaN : values[values.Length - 1]; }
        }

        public int Length
        {
            // A null array counts as length 0.
            get { return values == null ? 0 : values.Length; }
        }
    }

    /// <summary>
    /// 指标计算结果
    /// </summary>
    public class IndexResultSet
    {
        private List<OutputLines> lines = new List<OutputLines>();
        private List<IPaintingElement> paintingElements = new List<IPaintingElement>();

        public List<OutputLines> Lines
        {
            get { return lines; }
        }

        public List<IPaintingElement> PaintingElements
        {
            get { return paintingElements; }
        }

        public float MinValue { get; set; }
        public bool MainImage { get; set; }
        public bool MainImageAddIn { get; set; }
        public bool NoAxis { get; set; }
        /// <summary>
        /// Axises and ForbiddenDataTypes start as null, unlike Lines and PaintingElements, which
        /// are created with the object.
        /// </summary>
        public List<float> Axises { get; set; }
        public List<DATA_TYPE> ForbiddenDataTypes { get; set; }
    }
}
