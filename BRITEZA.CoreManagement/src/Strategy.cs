/*
 * Describes one trading strategy: a buyer node and a seller node that each generate indicator
 * script text. It also holds display settings such as comment and icon colors, icon id, display
 * style and position, a buy price percent and a profit-and-loss sell point. The settings are plain
 * properties over private fields. Clone makes an independent deep copy by running the whole object
 * through binary serialization, so every object reachable from a Strategy, nodes included, has to
 * be serializable.
 */
using System;
using System.Drawing;
using System.IO;
using BRITEZA.IndexCenterCore.Common;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 策略，包含一个买入节点和一个卖出节点
    /// </summary>
    [Serializable()]
    public class Strategy
    {
        /// <summary>
        ///策略名
        /// </summary>
        private string strategyName;

        /// <summary>
        /// 备注
        /// </summary>
        private string comment;

        /// <summary>
        /// 策略描述
        /// </summary>
        private string description;

        /// <summary>
        /// 买方节点
        /// </summary>
        private IStrategyNode buyerNode;

        /// <summary>
        /// 卖方节点
        /// </summary>
        private IStrategyNode sellerNode;

        /// <summary>
        /// 是否显示备注
        /// </summary>
        private bool showComment;

        /// <summary>
        /// 是否显示图标
        /// </summary>
        private bool showIcon;

        /// <summary>
        /// 是否显示图标的样式
        /// </summary>
        private StrategyShow showStyle;

        /// <summary>
        /// 买入点%1
        /// </summary>
        private float buyerPercent;

        /// <summary>
        /// 盈亏卖出点%1
        /// </summary>
        private SellerPoint winnerloser_sellerPoint;

        /// <summary>
        /// 显示图标的颜色
        /// </summary>
       private Color iconColor;

        /// <summary>
        /// 备注的颜色
        /// </summary>
       private Color commentColor;

       /// <summary>
       /// 图标ID
       /// </summary>
       private int iconid;

       /// <summary>
       /// Held as given, and copied along with every other field when Clone runs.
       /// </summary>
       private string password;

       /// <summary>
       /// Backs ShowType, the position type for comment and signal display.
       /// </summary>
       private StrategyShowPos type;
       /// <summary>
       /// 是否系统策略
       /// </summary>
        private bool systemStrategy;

        public string StrategyName
        {
            get { return strategyName; }
            set { strategyName = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public bool SystemStrategy
        {
            get { return systemStrategy; }
            set { systemStrategy = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// 策略描述
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// 买方节点
        /// </summary>
        public IStrategyNode BuyerNode
        {
            get { return buyerNode; }
            set { buyerNode = value; }
        }

        /// <summary>
        /// 卖方节点
        /// </summary>
        public IStrategyNode SellerNode
        {
            get { return sellerNode; }
            set { sellerNode = value; }
        }

        /// <summary>
        /// 是否显示备注
        /// </summary>
        public bool ShowComment
        {
            get { return showComment; }
                set { showComment = value; }
        }

        /// <summary>
        /// 是否显示图标
        /// </summary>
        public bool ShowIcon
        {
            get { return showIcon; }
            set { showIcon = value; }
        }

        /// <summary>
        /// 盈亏策略
        /// </summary>
        public SellerPoint WinnerLoserSellerpoint
        {
            get { return winnerloser_sellerPoint; }
                set { winnerloser_sellerPoint = value; }
        }

        /// <summary>
        ///显示图标的颜色
        /// </summary>
        public Color IconColor
        {
            get { return iconColor; }
            set { iconColor = value; }
        }

        /// <summary>
        /// 显示的方式
        /// </summary>
        public StrategyShow ShowStyle
        {
            get { return showStyle; }
            set { showStyle = value; }
        }

        public float BuyerPricePercent
        {
            get { return buyerPercent; }
            set { buyerPercent = value; }
        }
        
        /// <summary>
        /// 备注的颜色
        /// </summary>
        public Color CommentColor
        {
            get { return commentColor; }
            set { commentColor = value; }
        }

        /// <summary>
        /// 图标ID
        /// </summary>
        public int IconId
        {
            get { return iconid; }
            set { iconid = value; }
        }

        /// <summary>
        /// 备注和信号展现的位置类型
        /// </summary>
        public StrategyShowPos ShowType
        {
            get { return type; }
            set { type = value; }
        }


        /// <summary>
        /// 生成买方节点对应的行情指标字符串
        /// </summary>
        public string GetBuyerIndexText()
        {
            // Delegates to the buyer node's own code generation; a strategy without a buyer node
            // throws NullReferenceException here.
            return buyerNode.GenerateCode();
        }


        /// <summary>
        /// 生成卖方节点对应的行情指标字符串
        /// </summary>
        public string GetSellerIndexText()
        {
            // As on the buyer side, the seller node must be set before this is called.
            return sellerNode.GenerateCode();
        }

        public Strategy()
        {
            // Only buyerPercent is set here. Every other field keeps its default, so both nodes,
            // the name, the password and the flags start as null or false until assigned.
            buyerPercent = 0f;
        }

        public Strategy Clone()
        {
            // BinaryFormatter walks the whole object graph, so a non-serializable node or field
            // object makes Serialize throw SerializationException instead of returning a copy.
            IFormatter formatter = new BinaryFormatter();
            //序列化到一个流

            Stream stream = new MemoryStream();

            formatter.Serialize(stream, this);

            //倒回到流的开始位置，否则此时的Position是在流的最后，

            //什么也读不到

            stream.Position = 0;

            //反序列化回来成为一个新的对象，并且不同于原始的任何其他对象。

            object clonedObject = formatter.Deserialize(stream);
            // The copy shares no references with the original, so editing the clone's nodes or
            // settings leaves this strategy untouched.
            return clonedObject as Strategy;
        }
    }
}
