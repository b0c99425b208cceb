/*
 * Starts the client. It enables visual styles, checks the system date and time format and offers
 * to fix it. Only when the format check passes does it initialize report localization, force an
 * update when run without arguments, and pass the arguments to Logon.Exec.
 */
using System;
using System.Web.Security;
using System.Windows.Forms;
using System.Web.UI;
using System.Diagnostics;

using MiveRel.Controls;
using MiveRel.Core.Utility;
using MiveRel.Core;
using MiveRel.Window;


namespace MiveRel.Client
{
	internal static class Program
	{
		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		private static void Main( string[] args )
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault( false );
			System.Windows.Forms.Control.CheckForIllegalCrossThreadCalls = false;

			//检查时间
			bool bCanContinue = CultureHelper.CheckDateTimeFormat( false );

			try
			{
				if ( !bCanContinue )
				{
					string s = "当前系统日期及时间格式不正确，请在“控制面板”-“区域语言”中设置。正确格式如下:\n" +
                        "日期格式为  yyyy-MM-dd;  时间期格式为  HH:mm:ss";
					s += "\n\n1、点击“确定  OK  ”---则自动调整日期及时间格式，\n2、点击“取消Cancel”--则手工调整日期及时间格式";
					// Only OK followed by a successful SetDateTimeFormat sets bCanContinue. Cancel
					// opens the regional settings control panel and leaves the flag false.
					MessageDialog.ShowMessage( delegate( object o, ClosedEventArgs e )
					{
						if ( e.DialogResult == DialogResult.OK )
						{
							if ( !CultureHelper.SetDateTimeFormat() )
							{
								MessageDialog.ShowMessage( "自动调整日期及时间格式失败，请手工调整" );
							}
							else
							{
								// 继续执行
								bCanContinue = true;
							}
						}
						else
						{
							
							try
							{
								System.Diagnostics.Process.Start( "RunDLL32.exe", "shell32.dll,Control_RunDLL  intl.cpl" );
							}
							catch
							{ }
						}
					}, s, MessageBoxButtons.OKCancel );
					

				}
			}
			catch ( Exception e )
			{
				SysLog.Write( e );
			}

			if ( bCanContinue )
			{
                MiveRel.Controls.DevExpressReportLocalizerHelper.Initialize();

				//这里强制界面更新
				if ( args == null || args.Length == 0 )
				{
					UpdateHelper.ShellUpdate();
				}

				//程序启动
				Logon.Exec( args );
			}
		}
	}
}
