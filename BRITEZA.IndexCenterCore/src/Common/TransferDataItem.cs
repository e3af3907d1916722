/*
 * Serializable carriers. TransferDataItem pairs a date key with a value for
 * OtherIndexDataSource.AddIndexData, and IndustryInfo holds a plate name and id.
 */
using System;

namespace BRITEZA.IndexCenterCore.Common
{
    /// <summary>
    /// 带日期的数值
    /// </summary>
    [Serializable]
    public class TransferDataItem
    {
        /// <summary>
        /// Used as an exact dictionary key, so it must match the bar dates the engine aligns
        /// against.
        /// </summary>
        public long date;
        public float value;
    }

    /// <summary>
    /// 板块
    /// </summary>
    [Serializable]
    public class IndustryInfo
    {
        private string name;
        private int industryId;

        /// <summary>
        /// The name is stored, but only the id is exposed.
        /// </summary>
        public IndustryInfo(string name, int industryId)
        {
            this.name = name;
            this.industryId = industryId;
        }

        public int IndustryId
        {
            get { return industryId; }
        }
    }
}
