/*
 * Declares the OR/AND relation type and a node contract with children, a sibling link, text and
 * code generation.
 */
using System;
using System.Collections.Generic;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 逻辑关系类型
    /// </summary>
    [Serializable]
    public enum LogicNodeType
    {
        OR,
        AND
    }

    public interface IStrategyNode
    {
        List<IStrategyNode> Children { get;}
        IStrategyNode Sibling { get; set;}
        string Text { get; set;}

        string GenerateCode();
    }
}
