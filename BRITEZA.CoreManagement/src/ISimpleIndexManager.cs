using System;
using System.Collections.Generic;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 指标管理接口
    /// </summary>
    public interface ISimpleIndexManager
    {
        /// <summary>
        /// 初始化指标
        /// </summary>
        void InitIndexes();
        /// <summary>
        /// 编译指标
        /// </summary>
        /// <param name="info"></param>
        /// <param name="addIntoList">是否添加指标到列表</param>
        /// <returns></returns>
        string ComplieIndex(IndexInfo info, bool addIntoList);
        /// <summary>
        /// 保存指标
        /// </summary>
        /// <returns></returns>
        bool SaveIndexes();
        /// <summary>
        /// 获取指标计算结果
        /// </summary>
        /// <param name="stk">股票信息</param>
        /// <param name="name">指标名字</param>
        /// <param name="parasList">指标相关参数</param>
        /// <param name="type">数据周期</param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        IndexResultSet GetResultsByName(StockInfo stk, string name, List<float> parasList, DATA_TYPE type, long beginDate, long endDate);
        /// <summary>
        /// 删除指定名字的指标
        /// </summary>
        /// <param name="name"></param>
        void DeleteIndexInfo(String name);
        /// <summary>
        /// 获取所有指标名字
        /// </summary>
        /// <returns></returns>
        List<String> GetAllIndex();
        /// <summary>
        /// 获取指定名字的指标
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        IndexInfo GetIndexInfo(string name);
        /// <summary>
        /// 获取符合条件的指标
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        List<String> GetMatchIndex(Match match);
        /// <summary>
        ///　是否包含指定名字的指标
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool ContainIndexName(String name);
        /// <summary>
        /// 获取指定名字指标的的输出线
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        List<OutputLines> GetIndexOutputLine(string name);

        /// <summary>
        /// 设置当前横坐标位置
        /// </summary>
        /// <param name="posx"></param>
        void SetCurrentCursorPosX(int posx);
        /// <summary>
        /// 设置当前高点价格
        /// </summary>
        /// <param name="price"></param>
        void SetCurrentVisionHighPrice(float price);
        /// <summary>
        /// 设置当前低点价格
        /// </summary>
        /// <param name="price"></param>
        void SetCurrentVisionLowPrice(float price);
        /// <summary>
        /// 设置当前纵坐标位置
        /// </summary>
        /// <param name="posy"></param>
        void SetCurrentCursorPosY(float posy);


        /// <summary>
        /// True only for built-in indicators; user-defined and unknown names are expected to give
        /// false.
        /// </summary>
        bool IsSystemIndex(string name);
    }
}
