/*
 * Asks the server for the online-user list through UserHelper.Current.Cdmp, renames known columns
 * to Chinese captions and shows the table in a read-only grid in a modal dialog. A failed request
 * shows the error and returns before any form is built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using MiveRel.Window;

namespace MiveRel.Sys
{
    /// <summary>
    /// 在线用户
    /// </summary>
    public static class OnlineUser
    {
        /// <summary>
        /// 显示在线用户列表
        /// </summary>
        public static void Exec()
        {
            DataTable users;
            try
            {
                users = UserHelper.Current.Cdmp.Invoke("GetOnlineUsers").PopupDataTable();
            }
            catch (Exception e)
            {
                MessageDialog.ShowError(e);
                return;
            }
            var captions = new Dictionary<string, string> { { "UserId", "帐号" }, { "UserName", "姓名" }, { "LoginTime", "登录时间" } };
            foreach (KeyValuePair<string, string> item in captions)
            {
                // Only columns that exist are renamed, so a result without LoginTime still
                // displays; the grid headers show the new ColumnName values.
                if (users.Columns.Contains(item.Key)) users.Columns[item.Key].ColumnName = item.Value;
            }
            using (BaseForm form = new BaseForm())
            {
                // The title counts rows; for example, 5 rows give "在线用户(5人)".
                form.Text = string.Format("在线用户({0}人)", users.Rows.Count);
                form.ClientSize = new Size(420, 320);
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.Controls.Add(new DataGridView
                {
                    Dock = DockStyle.Fill,
                    ReadOnly = true,
                    AllowUserToAddRows = false,
                    AllowUserToDeleteRows = false,
                    RowHeadersVisible = false,
                    SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                    AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                    DataSource = users
                });
                // ShowDialog blocks until the dialog closes, and the using block then disposes the
                // form along with its grid.
                form.ShowDialog();
            }
        }
    }
}
