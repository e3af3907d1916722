/*
 * Holds a condition's text together with a lifetime value in ValidTimeSpan, and is marked
 * serializable so it can be stored with the program's binary serializer. The constructor starts it
 * with empty text and a lifetime of zero.
 */
using System;

namespace BRITEZA.CoreManagement
{
    [Serializable]
    public class Condition
    {
        string conditionText;
        int valid_time_span;   //存活期
        public string Text
        {
            get
            {
                return this.conditionText;
            }
            set
            {
                this.conditionText = value;
            }
        }
        public int ValidTimeSpan
        {
            get
            {
                return this.valid_time_span;
            }
            set
            {
                this.valid_time_span = value;
            }
        }

        public Condition()
        {
            this.conditionText = "";
            this.valid_time_span = 0;
        }
    }
}
