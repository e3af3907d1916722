using System.Collections.Generic;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 自定义指标管理接口
    /// </summary>
    public interface ICustomIndexManager
    {
        /// <summary>
        /// 初始化自定义指标
        /// </summary>
        void InitCustomIndexes();

        /// <summary>
        /// 添加一个自定义指标
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        bool AddCustomIndex(CustomIndex index, out string err);

        /// <summary>
        /// 保存自定义指标
        /// </summary>
        /// <returns></returns>
        bool SaveCustomIndexes();

        /// <summary>
        /// 删除自定义指标
        /// </summary>
        /// <param name="name"></param>
        void DeleteCustomIndex(string name);

        /// <summary>
        /// 获取自定指标
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        CustomIndex GetCustomIndex(string name);

        /// <summary>
        /// 获取自定义指标所有名字
        /// </summary>
        /// <returns></returns>
        List<string> GetAllCustomIndexesName();

        /// <summary>
        ///  检查是否已经有同名指标
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool ContainIndexName(string name);

        /// <summary>
        /// 是否是系统指标
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool IsSystemIndex(string name);
    }
}
