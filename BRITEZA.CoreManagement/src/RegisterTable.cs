/*
 * Holds two process-wide tables, one mapping names to registered IIndex objects and one mapping
 * names to bool flags. The static constructor creates both once, and every caller shares them
 * through read-only properties.
 */
using System.Collections.Generic;
using BRITEZA.IndexCenterCore;

namespace BRITEZA.CoreManagement
{
	/// <summary>
	/// 注册指标表
	/// </summary>
	internal sealed class RegisterTable
	{
		/// <summary>
		/// 注册指标列表
		/// </summary>
		private static readonly Dictionary<string, IIndex> registerIndexTable;
		
		/// <summary>
		/// 注册策略列表
		/// </summary>
		private static readonly Dictionary<string, bool> registerStyTable;
		static RegisterTable()
		{
			registerIndexTable = new Dictionary<string, IIndex>();
			registerStyTable = new Dictionary<string, bool>();
		}

		internal static Dictionary<string, IIndex> RegisterIndexTable
		{
			get { return registerIndexTable; }
		}

		internal static Dictionary<string, bool> RegisterStyTable
		{
			get { return registerStyTable; }
		}
	}
}
