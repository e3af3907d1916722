/*
 * Base class for index definitions. It holds the name, quick-entry code and system flag that every
 * index shares. Each subclass reports its own kind through Type and decides how its password is
 * stored and checked. Clone makes an independent copy by serializing the whole object into memory
 * and reading it back, so every field of every subclass must be serializable.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using BRITEZA.IndexCenterCore.Common;

namespace BRITEZA.CoreManagement
{
    [Serializable]
    public abstract class AbstractIndex : IIndex
    {
        protected string name;
        protected string fastCode;
        protected bool systemindex;

        /// <summary>
        /// 指数类型
        /// </summary>
        /// return
        /// <see cref="IndexType"/> 根据子类返回不同值
        public abstract IndexType Type { get; }

        public abstract bool Decryption(string pwd);
        /// <summary>
        /// 是否需要密码
        /// </summary>
        /// <returns></returns>
        public abstract bool HasPassword();

        /// <summary>
        /// 指数名称,唯一标示指数
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// 指数简写，用于快速加入指数
        /// </summary>
        public string FastCode
        {
            get { return fastCode; }
            set { fastCode = value; }
        }
        /// <summary>
        /// 系统指数不容许编辑和删除
        /// </summary>
        public bool SystemIndex
        {
            get { return systemindex; }
            set { systemindex = value; }
        }

        /// <summary>
        /// 指数的深复制
        /// </summary>
        /// <returns></returns>
        public IIndex Clone()
        {
            // A serialization round trip also copies nested objects such as lists and arrays,
            // which MemberwiseClone would share. A field whose type is not serializable makes
            // Serialize throw.
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, this);
            // The stream must be rewound to the start before Deserialize can read what Serialize
            // just wrote.
            ms.Position = 0;
            return (IIndex)bf.Deserialize(ms);
        }

    }
}
