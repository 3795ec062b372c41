using System;
using System.Xml.Serialization;

namespace BASE.UNUIT
{
	/// <summary>
	/// class UnitConfigData
	/// 設定ファイル情報の基底クラス（全Unit共通の情報）
	/// </summary>
	[Serializable()]
	public class UnitConfigData
	{
		/// <summary>
		/// ツールのタイトル
		/// </summary>
		protected string _strToolTitle;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public UnitConfigData()
		{
			_strToolTitle = string.Empty;
		}

		/// <summary>
		/// コピーコンストラクター
		/// デシリアライズしたデータから生成するコンストラクター
		/// </summary>
		public UnitConfigData(UnitConfigData dataDeserialized)
		{
			_strToolTitle = dataDeserialized.strToolTitle;
		}

		/// <summary>
		/// プロパティ strToolTitle
		/// </summary>
		[XmlElement("ToolTitle")]
		public string strToolTitle
		{
			get
			{
				return _strToolTitle;
			}
			set
			{
				_strToolTitle = value;
			}
		}
	}
}
