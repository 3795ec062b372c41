using System.Windows.Controls;
using MELDARIA.SDS.PortController.SciPort;

using BASE.UNUIT;

namespace SendMessageTool.Units
{
    /// <summary>
    /// class UnitCreater
    /// ただ1つ存在するUnitを生成するクラス
    /// </summary>
    public class UnitCreater
    {
        /// <summary>
        /// コンストラクター
        /// </summary>
        public UnitCreater()
        {
        }

        /// <summary>
        /// CreateUnit
        /// 引数で指定された情報から、実体を生成して返却する
        /// </summary>
        /// <param name="pathFileName">ファイル情報（フォルダ名を含むファイル名）</param>
        /// <param name="gridController">Gridオブジェクト</param>
        /// <returns>作成した通信Unit。生成に失敗した場合はNullを返却する</returns>
        public UnitRemoteBase CreateUnit(string pathFileName, Grid gridController)
        {
            // 作ったUnitクラスを返却する
            UnitRemoteRs232C ret = new UnitRemoteRs232C();
            if (ret.Initialize(pathFileName, gridController) == false)
            {
                // 途中での生成、初期化エラー
                ret = null;
            }
            return ret;
        }
    }
}
