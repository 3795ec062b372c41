using System.Windows;
using System.Windows.Controls;

namespace BASE.UNUIT.PANEL
{
	/// <summary>
	/// Interaction logic for PanelRs232C.xaml
	/// </summary>
	public partial class PanelRs232C : UserControl
	{
		/// <summary>
		/// ボタンが押された際に呼び出されるハンドラ
		/// </summary>
		public delegate void ButtonClickedHandler();

		/// <summary>
		/// 接続ボタンが押された際に発報される
		/// </summary>
		public event ButtonClickedHandler OnConnctClicked;

		/// <summary>
		/// コンストラクター
		/// </summary>
		public PanelRs232C()
		{
			this.OnConnctClicked = null;
			InitializeComponent();
		}

		/// <summary>
		/// 接続ボタンのクリック処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnConnct_Click(object sender, RoutedEventArgs e)
		{
			if (this.OnConnctClicked != null)
			{
				this.OnConnctClicked();
			}
		}
	}
}
