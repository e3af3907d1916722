/*
 * Serializable description of a formula index: its source text in Content, parameter definitions,
 * display flags, axis values, forbidden data types and an optional password. The name and system
 * flag come from the base class. The index manager compiles Content using ParasList as the
 * starting parameters and reads the display flags when it returns results.
 */
using System;
using System.Collections.Generic;

namespace BRITEZA.CoreManagement
{
    [Serializable]
    public class IndexInfo : AbstractIndex
    {
        private string description;
        private string comment;
        private string parasdescription;
        private List<float> axises;
        private List<BRITEZA.IndexCenterCore.Common.DATA_TYPE> forbidenType;
        //内容描述
        private List<Paras_Def> parasList;
        private string content;
        private bool mainImage;     //主图自带标识
        private bool mainImageAddIn;     //主图叠加标识
        private bool nocoordinateline;      //是否有相同坐标轴标识
        private string password;

        public IndexInfo()
        {
            parasdescription = "";
            axises = new List<float>();
            forbidenType = new List<BRITEZA.IndexCenterCore.Common.DATA_TYPE>();
            mainImage = false;
            mainImageAddIn = false;
            nocoordinateline = false;
            this.systemindex = false;
            password = "";
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Write-only, and only takes effect while no password is held. Once set, it can be changed
        /// only after Decryption succeeds and clears it.
        /// </summary>
        public string Password
        {
            set 
            {
                if (!this.HasPassword()) password = value;
            }
        }
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
        public string ParasDescription
        {
            get { return parasdescription; }
            set { parasdescription = value; }
        }
        public List<float> Axises
        {
            get { return axises; }
            set { axises = value; }
        }
        public List<BRITEZA.IndexCenterCore.Common.DATA_TYPE> ForbidenType
        {
            get { return forbidenType; }
            set { forbidenType = value; }
        }
        public List<Paras_Def> ParasList
        {
            get { return parasList; }
            set { parasList = value; }

        }
        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        public bool MainImage
        {
            get { return mainImage; }
            set { mainImage = value; }
        }
        public bool MainImageAddIn
        {
            get { return mainImageAddIn; }
            set { mainImageAddIn = value; }
        }
        public bool NoCoordinateLine
        {
            get { return nocoordinateline; }
            set { nocoordinateline = value; }
        }
        //对父类的继承
        public override BRITEZA.IndexCenterCore.Common.IndexType Type
        {
            // Every IndexInfo reports TIMELINEINDEX, whatever group it sits in.
            get
            {
                return BRITEZA.IndexCenterCore.Common.IndexType.TIMELINEINDEX;
            }
        }
        /// <summary>
        /// A matching pwd clears the stored password, so later HasPassword calls return false and a
        /// new password can be set. A mismatch leaves the password as it was.
        /// </summary>
        public override bool Decryption(string pwd)
        {
            if (password == pwd) { password = ""; return true; }
            else return false;
        }
        /// <summary>
        /// Treats both null and empty as no password.
        /// </summary>
        public override bool HasPassword()
        {
            return (password != null && !password.Equals(""));
        }

        /// <summary>
        /// Gives the name and description separated by a tab.
        /// </summary>
        public override string ToString()
        {
            return this.name + "\t" + this.description;
        }

    }
}
