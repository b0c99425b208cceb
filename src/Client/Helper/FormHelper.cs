/*
 * Wraps Windows-specific chores for the client: dragging a form through user32 messages, finding
 * the signed-in user through WMI process owners, adding, removing and testing an entry in the
 * machine-wide Run registry key, and one-time registry and COM setup for Office-related
 * components. The methods are static and share no state. The registry methods turn exceptions into
 * a false result rather than throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Principal;
using MiveRel.Core.Utility;
using System.Diagnostics;
using System.Management;

namespace MiveRel.Client
{
	/// <summary>
	/// 窗体操作帮助者
	/// </summary>
	internal static class FormHelper
	{
		public const string ETSClientName = "QuavevoETS";
		//windows message
		public const int WM_SYSCOMMAND = 0x0112;
		public const int SC_MOVE = 0xF010;
		public const int HTCAPTION = 0x0002;

		[DllImport( "user32.dll" )]
		public static extern bool ReleaseCapture();
		[DllImport( "user32.dll" )]
		public static extern bool SendMessage( IntPtr hwnd, int wMsg, int wParam, int lParam );

		/// <summary>
		/// 窗体移动函数
		/// </summary>
		/// <param name="frm"></param>
		public static void MoveWindow( Form frm )
		{
			ReleaseCapture();
			// Mouse capture is released first, then SC_MOVE + HTCAPTION (0xF010 + 0x2 = 0xF012) is
			// sent. Windows then starts moving the form as if its caption had been grabbed.
			SendMessage( frm.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0 );
		}

		/// <summary>
		/// 取得当前域用户名
		/// </summary>
		/// <returns></returns>
		public static string GetCurrentFullName()
		{
			try
			{
				WindowsIdentity winIdentity = WindowsIdentity.GetCurrent();
				WindowsPrincipal windowsPrincipal = new WindowsPrincipal( winIdentity );

				bool isDomainUser = windowsPrincipal.IsInRole( "Domain Users" );
				if ( !isDomainUser )
				{
					return "";
				}
			}
			catch (Exception e)
			{
				SysLog.Write(e);
			}
			return "";
		}

		/// <summary>
		/// 取得当前登录用户名
		/// </summary>
		/// <returns></returns>
		public static string GetCurrentUser()
		{
			string userName = "";
			// Owners are checked process by process until one is neither SYSTEM, null nor empty.
			// If none qualifies, the last value looked up is returned, and with no processes the
			// result stays empty.
			foreach ( Process p in Process.GetProcesses() )
			{
				userName = GetProcessUserName( p.Id );
				if ( userName != "SYSTEM" && userName != null && userName != string.Empty )
				{
					break;
				}
			}

			return userName;
		}

		private static string GetProcessUserName( int pID )
		{
			string str = null;
			SelectQuery selectQuery = new SelectQuery( "Select * from Win32_Process WHERE processID=" + pID );
			ManagementObjectSearcher searcher = new ManagementObjectSearcher( selectQuery );

			try
			{
				// The query targets a single process ID, so only the first result is read. If
				// nothing matches, null is returned.
				foreach ( ManagementObject process in searcher.Get() )
				{
					ManagementBaseObject inPar = null;
					ManagementBaseObject outPar = null;

					inPar = process.GetMethodParameters( "GetOwner" );
					outPar = process.InvokeMethod( "GetOwner", inPar, null );

					str = outPar["User"].ToString();
					break;
				}
			}
			catch
			{
				// Any WMI failure is reported as SYSTEM, including an owner with no User value,
				// where ToString throws. GetCurrentUser then skips that process.
				str = "SYSTEM";
			}

			return str;
		}


		/// <summary>
		/// 设置开机启动
		/// </summary>
		/// <param name="started"></param>
		/// <returns></returns>
		/// <param name="exeName"></param>
		/// <param name="path"></param>
		public static bool SetAutuStart( bool started, string exeName, string path )
		{
			try
			{
				RegistryKey localMachine = Registry.LocalMachine;
				RegistryKey rk = localMachine.OpenSubKey( "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true );
				// A missing Run key is created so that enabling can still write its value.
				if ( rk == null )//rk没找到，创建项
				{
					rk = Registry.LocalMachine.CreateSubKey( "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run" );
				}

				if ( started )
				{
					try
					{
						rk.SetValue( exeName, path );
						rk.Close();
					}
					catch
					{
						return false;
					}
				}
				else
				{
					try
					{
						// Only an existing value is deleted, so disabling an absent entry still
						// returns true.
						if ( null != rk.GetValue( exeName ) )
						{
							rk.DeleteValue( exeName );
						}

						rk.Close();
					}
					catch
					{
						return false;
					}
				}

				return true;
			}
			catch
			{
			}

			return false;

		}

		/// <summary>
		/// 判断是否开机启动
		/// </summary>
		/// <param name="keyName"></param>
		/// <returns></returns>
		public static bool IsAutoRun( string keyName )
		{
			try
			{
				bool result = false;
				RegistryKey localMachine = Registry.LocalMachine;
				RegistryKey rk = localMachine.OpenSubKey( "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", false );
				// If the Run key cannot be opened, rk is null and this throws, which the catch
				// turns into false. Names are compared case-sensitively.
				string[] vNames = rk.GetValueNames();
				rk.Close();

				foreach ( string name in vNames )
				{
					if ( name == keyName )
					{
						result = true;
						break;
					}
				}

				return result;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 清理Excel的安全检查
		/// </summary>
		public static bool ClearExcelSafeCheck()
		{
			try
			{
				RegHelper.SetRegValue( @"Software\Microsoft\Office\12.0\Excel\Security", "ExtensionHardening", 0, RegHelper.RegistryType.HKEY_LOCAL_MACHINE, true );
				return true;
			}
			catch { }

			return false;
		}

		//判断是否已运行一次以后不在注册dsoframer.ocx控件
		/// <summary>
		/// 注册dsoframer.ocx控件
		/// </summary>
		/// <returns></returns>
		public static bool RegistryWebOffice()
		{
			try
			{
				string keyString = "WebOffice";

				// A marker value under the RegHelper root records a successful registration, so
				// regsvr32 runs only until it first succeeds.
				if ( !RegHelper.CheckRegValueInRoot(keyString))
				{
					string dircorepath = AppDomain.CurrentDomain.BaseDirectory + "/dsoframer.ocx";

					// The /s switch suppresses regsvr32's own dialogs. WaitForExit makes the exit
					// code readable before the marker is written.
					Process regsvr = Process.Start( new ProcessStartInfo( "regsvr32", "/s \"" + dircorepath + "\"" ) { CreateNoWindow = true } );
					regsvr.WaitForExit();
					//注册失败时不记下, 下次再注册
					if ( regsvr.ExitCode != 0 )
					{
						return false;
					}

					RegHelper.SetRegValueInRootPath( keyString, "1" );
				}
			}
			catch (Exception e)
			{
				MessageBox.Show( e.Message );
				return false;
			}
			return true;
		}
	}
}
