/*
 * Reads one settings file as XML into UnitRs232cConfigData and returns a copy built with the copy
 * constructor. Null is returned when the extension check fails, when the file does not exist, or
 * when deserializing or copying throws.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace BASE.UNUIT
{
	/// <summary>
	/// class UnitRs232cConfigLoader
	/// 設定ファイル情報を読み込むクラス
	/// </summary>
	public class UnitRs232cConfigLoader : UnitConfigLoader
	{
		/// <summary>
		/// コンストラクター
		/// </summary>
		public UnitRs232cConfigLoader()
		{
		}

		/// <summary>
		/// ReadFile
		/// 指定されたファイルを読み込んで、UnitConfigDataの派生クラスのオブジェクトを生成し返却
		/// </summary>
		/// <param name="pathFileName">フォルダ名を含むファイル名</param>
		/// <returns>作成したUnitConfigDataの派生クラスのオブジェクト、生成失敗の場合は、Nullを返却</returns>
		public UnitRs232cConfigData ReadFile(string pathFileName)
		{


			UnitRs232cConfigData ret = null;
			try
			{
				// 拡張子の一致を確かめる
				if (UnitConfigLoader.IsFileExtension(pathFileName) == false)
				{
					return ret;
				}

				// ファイルが存在するか？
				if (System.IO.File.Exists(pathFileName) == true)
				{
					XmlSerializer serializer = new XmlSerializer(typeof(UnitRs232cConfigData));
					using (StreamReader reader = new StreamReader(pathFileName, new UTF8Encoding(false)))
					{
						// If deserialization yields null, the copy constructor throws, and the
						// catch below turns that into a null return.
						var dataDeserialized = serializer.Deserialize(reader) as UnitRs232cConfigData;
						ret = new UnitRs232cConfigData(dataDeserialized);
					}
				}
			}
			catch (Exception )
			{
				// nullを返す
				ret = null;
			}
			return ret;
		}
	}
}
