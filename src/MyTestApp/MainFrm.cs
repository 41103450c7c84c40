/*
 * A test panel for the ApplicationManagement library. Two checkboxes start and stop the memory
 * manager and the exception handler held in Program's static fields. Buttons clear the exception
 * handler's logs or open its log folder, and a third button throws the exception chosen in a
 * drop-down list. All controls route to two shared handlers, CheckedChanged and ButtonClick, which
 * tell controls apart by comparing sender. Program.memory may be null, so every path that uses it
 * checks MemoryManagement.CanUseClass first.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using ApplicationManagement;

namespace MyTestApp
{
    public class MainFrm : Form
    {
        #region Controls
        private System.ComponentModel.IContainer components;
        private CheckBox cbMemManagement;
        private CheckBox cbExceptionsHandler;
        private GroupBox groupBox1;
        private Button btnClearExLogs;
        private GroupBox groupBox2;
        private Button btnThrowException;
        private ComboBox cbExceptions;
        private Button btnExplore;
        private GroupBox groupBox3;
        private Label lbProcessorCount;
        private Label lbOS;
        #endregion


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.cbMemManagement = new System.Windows.Forms.CheckBox();
            this.cbExceptionsHandler = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnClearExLogs = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnThrowException = new System.Windows.Forms.Button();
            this.cbExceptions = new System.Windows.Forms.ComboBox();
            this.btnExplore = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lbOS = new System.Windows.Forms.Label();
            this.lbProcessorCount = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbMemManagement
            // 
            this.cbMemManagement.AutoSize = true;
            this.cbMemManagement.Checked = true;
            this.cbMemManagement.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMemManagement.Location = new System.Drawing.Point(6, 19);
            this.cbMemManagement.Name = "cbMemManagement";
            this.cbMemManagement.Size = new System.Drawing.Size(128, 17);
            this.cbMemManagement.TabIndex = 0;
            this.cbMemManagement.Text = "Memory Management";
            this.cbMemManagement.UseVisualStyleBackColor = true;
            this.cbMemManagement.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // cbExceptionsHandler
            // 
            this.cbExceptionsHandler.AutoSize = true;
            this.cbExceptionsHandler.Checked = true;
            this.cbExceptionsHandler.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbExceptionsHandler.Location = new System.Drawing.Point(6, 42);
            this.cbExceptionsHandler.Name = "cbExceptionsHandler";
            this.cbExceptionsHandler.Size = new System.Drawing.Size(118, 17);
            this.cbExceptionsHandler.TabIndex = 1;
            this.cbExceptionsHandler.Text = "Exceptions Handler";
            this.cbExceptionsHandler.UseVisualStyleBackColor = true;
            this.cbExceptionsHandler.CheckedChanged += new System.EventHandler(this.CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnExplore);
            this.groupBox1.Controls.Add(this.btnClearExLogs);
            this.groupBox1.Controls.Add(this.cbMemManagement);
            this.groupBox1.Controls.Add(this.cbExceptionsHandler);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(351, 72);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Library Components";
            // 
            // btnClearExLogs
            // 
            this.btnClearExLogs.Location = new System.Drawing.Point(130, 38);
            this.btnClearExLogs.Name = "btnClearExLogs";
            this.btnClearExLogs.Size = new System.Drawing.Size(147, 23);
            this.btnClearExLogs.TabIndex = 2;
            this.btnClearExLogs.Text = "Clear logs and dump Files";
            this.btnClearExLogs.UseVisualStyleBackColor = true;
            this.btnClearExLogs.Click += new System.EventHandler(this.ButtonClick);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnThrowException);
            this.groupBox2.Controls.Add(this.cbExceptions);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox2.Location = new System.Drawing.Point(0, 72);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(351, 54);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Exceptions";
            // 
            // btnThrowException
            // 
            this.btnThrowException.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnThrowException.Location = new System.Drawing.Point(293, 17);
            this.btnThrowException.Name = "btnThrowException";
            this.btnThrowException.Size = new System.Drawing.Size(46, 23);
            this.btnThrowException.TabIndex = 3;
            this.btnThrowException.Text = "Throw";
            this.btnThrowException.UseVisualStyleBackColor = true;
            this.btnThrowException.Click += new System.EventHandler(this.ButtonClick);
            // 
            // cbExceptions
            // 
            this.cbExceptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbExceptions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbExceptions.FormattingEnabled = true;
            this.cbExceptions.Items.AddRange(new object[] {
            "SystemException",
            "AccessViolationException",
            "ArgumentException",
            "ArgumentNullException",
            "ArgumentOutOfRangeException",
            "ArithmeticException",
            "ArrayTypeMismatchException",
            "BadImageFormatException",
            "CoreException",
            "DivideByZeroException",
            "FormatException",
            "IndexOutOfRangeException",
            "InvalidCastException",
            "InvalidOperationException",
            "MissingMemberException",
            "NotFiniteNumberException",
            "NotSupportedException",
            "NullReferenceException",
            "OutOfMemoryException",
            "StackOverflowException",
            "SqlException"});
            this.cbExceptions.Location = new System.Drawing.Point(6, 19);
            this.cbExceptions.Name = "cbExceptions";
            this.cbExceptions.Size = new System.Drawing.Size(281, 21);
            this.cbExceptions.TabIndex = 0;
            // 
            // btnExplore
            // 
            this.btnExplore.Location = new System.Drawing.Point(282, 38);
            this.btnExplore.Name = "btnExplore";
            this.btnExplore.Size = new System.Drawing.Size(63, 23);
            this.btnExplore.TabIndex = 4;
            this.btnExplore.Text = "Explore";
            this.btnExplore.UseVisualStyleBackColor = true;
            this.btnExplore.Click += new System.EventHandler(this.ButtonClick);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lbProcessorCount);
            this.groupBox3.Controls.Add(this.lbOS);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox3.Location = new System.Drawing.Point(0, 126);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(351, 59);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "System Information";
            // 
            // lbOS
            // 
            this.lbOS.AutoSize = true;
            this.lbOS.Location = new System.Drawing.Point(3, 16);
            this.lbOS.Name = "lbOS";
            this.lbOS.Size = new System.Drawing.Size(134, 13);
            this.lbOS.TabIndex = 0;
            this.lbOS.Text = "Operative System: unkown";
            // 
            // lbProcessorCount
            // 
            this.lbProcessorCount.AutoSize = true;
            this.lbProcessorCount.Location = new System.Drawing.Point(8, 39);
            this.lbProcessorCount.Name = "lbProcessorCount";
            this.lbProcessorCount.Size = new System.Drawing.Size(97, 13);
            this.lbProcessorCount.TabIndex = 1;
            this.lbProcessorCount.Text = "Processor Count: 2";
            // 
            // MainFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(351, 187);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(357, 215);
            this.MinimumSize = new System.Drawing.Size(357, 215);
            this.Name = "MainFrm";
            this.Text = "ApplicationManagement Library Test";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #region Constructor
        public MainFrm()
        {
            // CheckedChanged is wired inside InitializeComponent, so any Checked change after this
            // call raises the handler.
            InitializeComponent();

            if (!MemoryManagement.CanUseClass())
            {
                cbMemManagement.Enabled = false;
                // Unchecking raises CheckedChanged. That handler returns early because CanUseClass
                // is false, so the null Program.memory is never touched.
                cbMemManagement.Checked = false;
            }
        }
        #endregion

        #region On... Methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // This methods can only be called when system its loaded (InitializeComponent its Ok)

            cbExceptions.SelectedIndex = 0;    
            // These texts replace the placeholder values set in InitializeComponent with values
            // read at load time.
            lbOS.Text = "Operative System: " + SystemInformationEx.GetOSName(true, true);
            lbProcessorCount.Text = "Processor Count: " + SystemInformationEx.GetProcessorCount();
        }
        #endregion

        #region CheckedChanged
        private void CheckedChanged(object sender, EventArgs e)
        {
            if(sender==cbMemManagement)
            {
                // This is the same guard as in the constructor: when the class is unusable,
                // Program.memory is null, so nothing is started or stopped.
                if(!MemoryManagement.CanUseClass())
                    return;

                if(cbMemManagement.Checked)
                    Program.memory.Start();
                else
                    Program.memory.Stop();
            }
            else if(sender==cbExceptionsHandler)
            {
                if(cbExceptionsHandler.Checked)
                    Program.exceptionHandler.StartHandlingExceptions();
                else
                    Program.exceptionHandler.StopHandlingExceptions();
            }
        }
        #endregion

        #region ButtonClick
        private void ButtonClick(object sender, EventArgs e)
        {
            if (sender == btnClearExLogs)
                Program.exceptionHandler.ClearAllLogs();
            else if (sender == btnExplore)
            {
                // When no log path is configured, the click does nothing and shows no message.
                if (string.IsNullOrEmpty(Program.exceptionHandler.LogPath))
                    return;

                // The folder is only checked here, not created, so Explore works only after the
                // handler has written logs.
                if (!Directory.Exists(Program.exceptionHandler.LogPath))
                {
                    MessageBox.Show("Logs directory not exist yet.\nPlease throw an exception first.");
                    return;
                }

                using(Process process = new Process())
                {
                    // Passing a directory as FileName lets the shell open it in a file browser.
                    // Close then frees only this Process object's handle, and the opened window
                    // stays.
                    process.StartInfo.FileName = Program.exceptionHandler.LogPath;
                    process.Start();
                    process.Close();
                }
            }
            else if(sender==btnThrowException)
            {
                // Each case number is the position of the matching name in cbExceptions.Items, so
                // inserting or reordering items changes which exception is thrown. OnLoad selects
                // index 0, so a normal click never arrives with -1. The default case covers any
                // other index.
                switch(cbExceptions.SelectedIndex)
                {
                    case 0:
                        throw new SystemException();

                    case 1:
                        throw new AccessViolationException();

                    case 2:
                        throw new ArgumentException();

                    case 3:
                        throw new ArgumentNullException();

                    case 4:
                        throw new ArgumentOutOfRangeException();

                    case 5:
                        throw new ArithmeticException();

                    case 6:
                        throw new ArrayTypeMismatchException();

                    case 7:
                        throw new BadImageFormatException();

                    case 8:
                        break;

                    case 9:
                        throw new DivideByZeroException();

                    case 10:
                        throw new FormatException();

                    case 11:
                        throw new IndexOutOfRangeException();

                    case 12:
                        throw new InvalidCastException();

                    case 13:
                        throw new InvalidOperationException();

                    case 14:
                        throw new MissingMemberException();

                    case 15:
                        throw new NotFiniteNumberException();

                    case 16:
                        throw new NotSupportedException();

                    case 17:
                        throw new NullReferenceException();

                    case 18:
                        throw new OutOfMemoryException();

                    case 19:
                        throw new StackOverflowException();

                    case 20:
                        SqlCommand command = new SqlCommand("raiserror('Manual SQL exception', 16, 1)", new SqlConnection());
                        command.ExecuteNonQuery();
                        break;

                    default:
                        throw new Exception("Invalid exception");
                }
            }
        }
        #endregion
    }
}
