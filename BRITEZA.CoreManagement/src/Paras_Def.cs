/*
 * Defines one formula parameter: its name, default value, range and step. Validate checks the
 * definition and reports the first problem it finds as a message.
 */
using System;

namespace BRITEZA.CoreManagement
{
    [Serializable]
    public class Paras_Def
    {
        private string name;
        private float def;
        private float min;
        private float max;
        private float step;
        
        
        public Paras_Def()
        {
            step = 0;
        }
        public string ParasName
        {
            get { return name; }
            set { name = value; }
        }
        public float DefaultValue
        {
            get { return def; }
            set { def = value; }
        }
        public float MinValue
        {
            get { return min; }
            set { min = value; }
        }
        public float MaxValue
        {
            get { return max; }
            set { max = value; }
        }
        public float Step
        {
            get { return step; }
            set { step = value; }
        }
        /// <summary>
        /// Checks in this order: every name character is a letter, digit or underscore; the default
        /// lies within min..max inclusive; the name is non-empty; the name does not start with a
        /// digit. For example, "ma_5" with default 5, min 1 and max 3 fails the range check, and
        /// "5ma" fails on its leading digit. errmsg is set on every path.
        /// </summary>
        public bool Validate(out string errmsg)
        {
            foreach(char ch in name)
            {
                if (Char.IsLetterOrDigit(ch)) continue;
                if (ch == '_') continue;
                errmsg = "参数名称错误";
                return false;
            }
            if (def > max || def < min)
            {
                errmsg = "参数默认值超出范围";
                return false;
            }
            if (name.Length == 0)
            {
                errmsg = "参数名称错误";
                return false;
            }
            if (Char.IsDigit(name[0]))
            {
                errmsg = "参数名称不可以数字开头";
                return false;
            }
            
            errmsg = "";
            return true;
        }
    }
}
