using System;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 指标类型
    /// </summary>
    public enum IdxType
    {
        /// <summary>
        /// None is the default value and means no indicator type is set.
        /// </summary>
        None,
        Simple,
        Outside,
        Statistic
    }


    /// <summary>
    /// 指标接口
    /// </summary>
    public interface IIndex
    {
        /// <summary>
        /// 指标名
        /// </summary>
        string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 指标快捷键
        /// </summary>
        string FastCode
        {
            get;
            set;
        }
        /// <summary>
        /// 指标类型
        /// </summary>
        IndexType Type
        {
            // Read-only because the type is fixed by the indicator's class.
            get;
        }
        /// <summary>
        /// 是否系统指标
        /// </summary>
        bool SystemIndex
        {
            // Tells built-in indicators from user-defined ones.
            get;
            set;
        }

        /// <summary>
        /// 解密指标
        /// </summary>
        /// <param name="pwd">指标密码</param>
        /// <returns></returns>
        bool Decryption(string pwd);
        /// <summary>
        ///　是否有密码
        /// </summary>
        /// <returns></returns>
        bool HasPassword();
        /// <summary>
        /// 拷贝当前指标
        /// </summary>
        /// <returns></returns>
        IIndex Clone();
    }
}
