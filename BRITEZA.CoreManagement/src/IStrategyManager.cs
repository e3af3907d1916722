using System.Collections.Generic;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 策略管理接口
    /// </summary>
    public interface IStrategyManager
    {
        /// <summary>
        /// 获取策略结果集
        /// </summary>
        /// <param name="info"></param>
        /// <param name="strategyName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        StrategyResult GetStrategyResultByStockInfo(StockInfo info, string strategyName, DATA_TYPE type);
        /// <summary>
        /// 添加策略
        /// </summary>
        /// <param name="sty"></param>
        /// <returns></returns>
        bool AddStrategy(Strategy sty);
        /// <summary>
        /// 初始化策略
        /// </summary>
        /// <returns></returns>
        bool InitStrategys();
        /// <summary>
        /// 删除指定名字的策略
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool DeleteStrategy(string name);
        /// <summary>
        /// 保存策略
        /// </summary>
        /// <returns></returns>
        bool SaveStrategys();
        /// <summary>
        /// 获取指定名字的策略
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        Strategy GetStrategyByName(string name);
        /// <summary>
        /// 是否包含指定名字的策略
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        bool ContainStrategy(string name);
        /// <summary>
        /// 执行单一策略
        /// </summary>
        /// <param name="strategyname">策略名称</param>
        /// <param name="bonusType">复权类型</param>
        /// <param name="type">数据周期</param>
        /// <param name="plateList">板块列表</param>
        /// <param name="beginDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="rate">进度</param>
        /// <param name="running">策略运行状态</param>
        /// <returns></returns>
        IList<StockInfo> ExcuteSingleStrategy(string strategyname, StockBonusType bonusType, DATA_TYPE type, List<IndustryInfo> plateList, long beginDate, long endDate, ref float rate, ref bool running);

        //评估相关 开始

        /// <summary>
        /// 评估策略
        /// </summary>
        /// <param name="ev">评估输入条件</param>
        /// <returns></returns>
        EvaluationResult Evaluate(Evaluation ev);

        /// <summary>
        /// 保存评估结果
        /// </summary>
        /// <param name="filename">结果名</param>
        /// <param name="result">评估结果</param>
        /// <returns></returns>
        bool SaveEvaluationResult(string filename, EvaluationResult result); 

        /// <summary>
        /// 通过文件名打开评估结果
        /// </summary>
        /// <param name="filename">评估结果名</param>
        EvaluationResult LoadEvaluationResultByFileName(string filename);

        /// <summary>
        /// 加载已经保存的评估结果
        /// </summary>
        void LoadSavedEvaluationResults();

        /// <summary>
        /// 删除指定的评估结果
        /// </summary>
        /// <param name="filename">评估结果名</param>
        /// <returns></returns>
        bool DeleteSavedEvaluationResult(string filename);
        //评估相关 结束

        /// <summary>
        /// 加载自选板块
        /// </summary>
        void LoadSectors();
        /// <summary>
        /// 保存自选板块
        /// </summary>
        /// <param name="name">板块名称</param>
        /// <param name="stockList">股票列表</param>
        /// <returns>操作成功或失败</returns>
        bool SaveSector(string name, IList<StockInfo> stockList);

        /// <summary>
        /// Deletes a saved stock list by name and returns whether it succeeded.
        /// </summary>
        bool DeleteSector(string name);

        /// <summary>
        /// Returns the stocks saved under this name.
        /// </summary>
        IList<StockInfo> GetCustomSector(string name);

        /// <summary>
        /// 自选板块列表
        /// </summary>
        IList<string> CustomSectorList { get; }

        //策略列表
        IList<string> StrategyList { get; }

        /// <summary>
        /// Names of evaluation results already saved, as filled by LoadSavedEvaluationResults.
        /// </summary>
        IList<string> EvaluationResultList { get; }

        /// <summary>
        /// Tells built-in strategies from user-defined ones.
        /// </summary>
        bool IsSystemStrategy(string name);
    }
}
