/*
 * Writes XML settings files into a temporary folder and reads them with
 * UnitRs232cConfigLoader.ReadFile. The tests check that the file's values reach the SciPortConfig
 * from GetPortConfigData, that unreadable files give null, and that empty or unknown values fall
 * back to defaults. Each test instance has its own folder, which Dispose deletes.
 */
using System;
using System.IO;
using BASE.UNUIT;
using MELDARIA.SDS.PortController.SciPort;
using Xunit;

namespace RS232C.Tests
{
	/// <summary>
	/// UnitRemoteRs232C.LoadConfig と同じく UnitRs232cConfigLoader.ReadFile で設定ファイルを読む
	/// </summary>
	public class UnitRs232cConfigLoaderTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new class instance for every test, so each test writes into a fresh
		/// folder.
		/// </summary>
		private readonly string _folder = Directory.CreateTempSubdirectory("rs232c").FullName;

		public void Dispose()
		{
			// The second argument deletes the files inside as well; without it Delete fails on a
			// folder that is not empty.
			Directory.Delete(_folder, true);
		}

		private string WriteFile(string name, string text)
		{
			string path = Path.Combine(_folder, name);
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>
		/// Arguments are inserted as raw element text, so an empty string yields an empty element.
		/// </summary>
		private static string Settings(string bodeRate, string parity, string bitLength, string stopBit)
		{
			return "<SystemSettings><ToolTitle>テスト</ToolTitle><ComPort>COM3</ComPort>"
				+ $"<BodeRate>{bodeRate}</BodeRate><Parity>{parity}</Parity>"
				+ $"<BitLength>{bitLength}</BitLength><StopBit>{stopBit}</StopBit></SystemSettings>";
		}

		[Fact]
		public void ReadFile_GivesThePortSettingsOfTheFile()
		{
			var loader = new UnitRs232cConfigLoader();
			// The upper-case .XML name still reads, so the extension check ignores case.
			var data = loader.ReadFile(WriteFile("Settings.XML", Settings("115200", "Odd", "7", "Two")));

			var config = data.GetPortConfigData();
			Assert.Equal("テスト", config.PortTitle);
			Assert.Equal("COM3", config.PortName);
			Assert.Equal(115200, config.BodeRate);
			Assert.Equal(SciPortConfig.PARITY.Odd, config.Parity);
			Assert.Equal(7, config.BitLength);
			Assert.Equal(SciPortConfig.STOPBITS.Two, config.StopBit);
			Assert.Equal(new[] { "4800", "9600", "19200", "38400", "115200" }, data.GetBodeRateList());
			Assert.NotEmpty(data.GetComPortList());
			Assert.NotNull(loader.ReadFile(Path.Combine(AppContext.BaseDirectory, "RS232C.xml")));
		}

		[Fact]
		public void ReadFile_GivesNullForAFileItCannotRead()
		{
			var loader = new UnitRs232cConfigLoader();
			Assert.Null(loader.ReadFile(WriteFile("settings.txt", Settings("9600", "None", "8", "One"))));
			Assert.Null(loader.ReadFile(Path.Combine(_folder, "missing.xml")));
			Assert.Null(loader.ReadFile(WriteFile("broken.xml", "<SystemSettings><BodeRate>")));
		}

		[Fact]
		public void ReadFile_FallsBackToDefaultsForEmptyOrUnknownValues()
		{
			var loader = new UnitRs232cConfigLoader();
			var config = loader.ReadFile(WriteFile("empty.xml", Settings("", "", "", ""))).GetPortConfigData();
			// Empty elements give 19200 baud and even parity, unlike SciPortConfig's own 9600 and
			// None, so these defaults come from the loader.
			Assert.Equal(19200, config.BodeRate);
			Assert.Equal(SciPortConfig.PARITY.Even, config.Parity);
			Assert.Equal(8, config.BitLength);
			Assert.Equal(SciPortConfig.STOPBITS.One, config.StopBit);

			var unknown = loader.ReadFile(WriteFile("unknown.xml", Settings("1234", "Odd", "8", "One"))).GetPortConfigData();
			// 1234 is not in the baud list, so the result equals a fresh SciPortConfig's BodeRate
			// of 9600.
			Assert.Equal(new SciPortConfig().BodeRate, unknown.BodeRate);
		}
	}
}
