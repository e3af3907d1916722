/*
 * Defines an index whose values are supplied directly as a dated array rather than computed. It
 * also carries a value kind, display strings for true and false, a date range, a default for
 * unmatched dates and a choice of how values are taken. Its optional password can be set but never
 * read back, so HasPassword and Decryption are the only ways to test it.
 */
using System;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    [Serializable]
    public class CustomIndex : AbstractIndex
    {
        /// <summary>
        /// 自定义指数的类型，值或者字符串或者布尔
        /// </summary>
        private CustomDataType type;
        /// <summary>
        /// 自定义指数的值
        /// </summary>
        private TransferDataItem[] array;
        private long begin;
        private long end;
        private string truestr;
        private string falsestr;
        private string password;
        private float defVal;
        private CustomIndexValueType indexValueType;


        public CustomIndex()
        {
            name = "";
            type = CustomDataType.Value;
            array = null;
            systemindex = false;
            // Begin starts at the latest possible date and End at the earliest, an inverted range,
            // until real dates are assigned.
            begin = Utility.DateTime2Long(DateTime.MaxValue);
            end = Utility.DateTime2Long(DateTime.MinValue);

            truestr = "真";
            falsestr = "假";
            // HasPassword treats an empty password as none, yet Decryption("") still returns true
            // for a new index.
            password = "";
            // NaN marks that no default value has been chosen.
            defVal = float.NaN;
            indexValueType = CustomIndexValueType.AllIndexValue;
        }

        public string Password
        {
            set { password = value; }
        }

        /// <summary>
        /// 指数值为BOOL时的真值
        /// </summary>
        public string TrueStr
        {
            get { return truestr; }
            set { truestr = value; }
        }

        /// <summary>
        /// 指数值为BOOL时的假值
        /// </summary>
        public string FalseStr
        {
            get { return falsestr; }
            set { falsestr = value; }
        }

        /// <summary>
        /// 指数值类型:String/Datetime/double
        /// </summary>
        public CustomDataType DataType
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// 对应日期的指数数组值
        /// </summary>
        public TransferDataItem[] DataArray
        {
            get { return array; }
            set { array = value; }
        }

        /// <summary>
        /// 起始日期
        /// </summary>
        public long Begin
        {
            get { return begin; }
            set { begin = value; }
        }

        /// <summary>
        /// 结束日期
        /// </summary>
        public long End
        {
            get { return end; }
            set { end = value; }
        }

        /// <summary>
        /// 没有匹配到任何值时的取用默认值
        /// </summary>
        public float DefaultValue
        {
            get { return defVal; }
            set { defVal = value; }
        }

        /// <summary>
        /// 指数的取用方式，指数值的交易日值的非交易日值
        /// </summary>
        public CustomIndexValueType IndexValueType
        {
            get { return indexValueType; }
            set { indexValueType = value; }
        }

        public override IndexType Type
        {
            get { return IndexType.Custom; }
        }
        
        public override bool Decryption(string pwd)
        {
            // This is a plain, case-sensitive string equality, so a null pwd matches only a null
            // password.
            return password == pwd;
        }
        
        /// <summary>
        /// 密码是否为空
        /// </summary>
        /// <returns></returns>
        public override bool HasPassword()
        {
            return password!=null&&password!="";
        }

    }
}
