using System;
using System.IO;

namespace BASE.UNUIT
{
	/// <summary>
	/// class UnitConfigLoader
	/// 設定ファイル情報を読み込むクラスの基底クラス
	/// </summary>
	public class UnitConfigLoader
	{
		/// <summary>
		/// パネルを表示する親Gridでの位置
		/// </summary>
		internal static readonly int c_panelGridRow = 0;
		internal static readonly int c_panelGridColumn = 0;
		internal static readonly int c_panelGridColumnSpan = 1;

		/// <summary>
		/// 設定ファイルの拡張子
		/// </summary>
		internal static readonly string c_strFileExtension = ".xml";

		/// <summary>
		/// IsFileExtension
		/// 設定ファイルの拡張子か？（大文字、小文字を区別しない）
		/// </summary>
		/// <param name="pathFileName">フォルダ名を含むファイル名</param>
		/// <returns>true=設定ファイルの拡張子</returns>
		public static bool IsFileExtension(string pathFileName)
		{
			bool ret = false;
			try
			{
				ret = string.Equals(Path.GetExtension(pathFileName), c_strFileExtension, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception )
			{
				ret = false;
			}
			return ret;
		}
	}
}
