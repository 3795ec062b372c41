// スタブ: 入手できない外部シリアル通信ライブラリ MELDARIA.SDS.PortController の代替。
// 呼び出されるメンバーだけを持つ。
using System.Threading;

namespace MELDARIA.SDS.PortController.Sample
{
	/// <summary>
	/// class ClientPortInfo
	/// 接続端末とそのポートの組
	/// </summary>
	public class ClientPortInfo
	{
		/// <summary>
		/// 最後に払い出した接続端末ID
		/// </summary>
		private static int s_lastClientID = 0;

		/// <summary>
		/// コンストラクター
		/// </summary>
		/// <param name="owner">このポート情報を持つUnit</param>
		public ClientPortInfo(object owner)
		{
			ClientID = Interlocked.Increment(ref s_lastClientID);
			device = new TargetDevice();
		}

		public PortController portController { get; set; }
		public int ClientID { get; }
		public TargetDevice device { get; set; }
	}

	/// <summary>
	/// class TargetDevice
	/// 通信先の機器の情報（このスタブでは保持する情報はない）
	/// </summary>
	public class TargetDevice
	{
		/// <summary>
		/// 通信先の情報を初期化する
		/// </summary>
		public void Clear()
		{
		}
	}
}
