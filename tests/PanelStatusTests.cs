/*
 * Checks that SetUnitStatus splits one status value into the port state in the low byte and the
 * pin bits above it. For example, 0x0C01 gives state PORT_OPENED and pins 0x0C00, and a later
 * value replaces the pins rather than adding to them.
 */
using System.Runtime.CompilerServices;
using BASE.UNUIT.PANEL;
using MELDARIA.SDS.PortController;
using Xunit;

namespace RS232C.Tests
{
	/// <summary>
	/// ポートドライバーからのステータス通知を PanelStatus.SetUnitStatus で表示に反映する
	/// （コンストラクターはWPFのブラシを作るため、ここでは呼ばない）
	/// </summary>
	public class PanelStatusTests
	{
		[Fact]
		public void SetUnitStatus_ShowsThePortStatusAndEveryPinChange()
		{
			// GetUninitializedObject runs no constructor, so every field starts at zero or null
			// before the first SetUnitStatus call.
			var panel = (PanelStatus)RuntimeHelpers.GetUninitializedObject(typeof(PanelStatus));

			// ピンがHIGHのままポートが開く
			panel.SetUnitStatus(0x0C00 | (int)PortStatus.PORT_OPENED);
			Assert.Equal((int)PortStatus.PORT_OPENED, panel.GetUnitStatus());
			Assert.Equal(0x0C00, panel.PinStatus);

			// すべてのピンがLOWになる
			panel.SetUnitStatus((int)PortStatus.PORT_OPENED);
			Assert.Equal(0, panel.PinStatus);

			// ピンがHIGHのままポートが閉じる
			panel.SetUnitStatus(0x0400 | (int)PortStatus.PORT_CLOSED);
			Assert.Equal((int)PortStatus.PORT_CLOSED, panel.GetUnitStatus());
			Assert.Equal(0x0400, panel.PinStatus);
		}
	}
}
