/*
 * Sends the program's yes/no questions, warnings and information messages either to a standard
 * Windows Forms message box or to a registered DisplayMessageEvent handler, and plays system
 * sounds. The static UseCustomizedForm flag and the event are shared by every caller, and the
 * custom path runs only when the flag is true and a handler is registered. Warnings and
 * information fall back to the standard box when either is missing, but the yes/no question does
 * not. Error and Information just forward to MSG_E and MSG_I.
 */
using System;
using System.Windows.Forms;

namespace NordeRex.CommonBLL
{
    /// <summary>
    /// 全局的消息提示与提示音集中管理。
    /// </summary>
    public class MessageProcessor
    {
        /// <summary>
        /// 指定是否使用自定义消息显示方式。
        /// 如果为true，则根据注册的事件处理函数确保显示或者提供用户回调！
        /// </summary>
        public static bool UseCustomizedForm
        {
            set
            {
                m_UseCustomizedForm = value;
            }
            get
            {
                return m_UseCustomizedForm;
            }
        }
        /// <summary>
        /// Starts false, so every call uses the standard message box until a caller sets
        /// UseCustomizedForm.
        /// </summary>
        private static bool m_UseCustomizedForm = false;
        /// <summary>
        /// 供第三方注册通知事件函数（全局可用）。
        /// 事件处理函数可以使用自定义窗口显示消息，或者是
        /// 回调其他服务。
        /// </summary>
        public static event DisplayMessageHandler DisplayMessageEvent;
        /// <summary>
        /// 调用事件以显示界面现实消息。
        /// 如果未注册事件处理函数，或者未置起使用标志，均返回Cancel！
        /// </summary>
        private static DialogResult DisplayMessageBox( IWin32Window owner, eMessageBoxType msgboxtype,string msg, string title)
        {
            // Checking for no subscribers first keeps the event invocation from throwing, and
            // Cancel stands in for a result.
            if (DisplayMessageEvent == null)
            {
                return DialogResult.Cancel;
            }
            if (!m_UseCustomizedForm)
            {
                return DialogResult.Cancel;
            }

            // 用户处理函数显示或者（回调）
            DialogResult ret = DisplayMessageEvent(owner,msgboxtype, msg, title);
            return ret;
        }

        #region 全局的消息提示集中管理
        /// <summary>
        /// 提出询问
        /// </summary>
        public static bool AskForAffirm(IWin32Window owner, string msg,string caption)
        {
            // Cancel is only the initial value; both branches overwrite it before it is read.
            DialogResult dr = DialogResult.Cancel;
            if (m_UseCustomizedForm)
            {
                dr  = DisplayMessageBox(owner, eMessageBoxType.Question,msg, caption);
                // Only Yes counts as agreement. If the flag is set but no handler is registered,
                // DisplayMessageBox returns Cancel, so the answer is false and nothing is shown.
                return dr == DialogResult.Yes;
            }
            else
            {
                // Button2 makes No the default button, so pressing Enter declines.
                dr = MessageBox.Show(owner, msg, caption, MessageBoxButtons.YesNo,
                                   MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                return (dr == DialogResult.Yes);
            }
        }
        /// <summary>
        /// 抛出异常
        /// </summary>
        public static void EX(string exmessage)
        {
            // This always throws, so code after a call to EX never runs.
            throw new Exception(exmessage);
        }
        /// <summary>
        /// 错误消息显示
        /// </summary>
        public static void MSG_E(IWin32Window owner, string msg,string caption)
        {

            // This also checks for a handler, so with none registered the standard box still
            // appears.
            if (m_UseCustomizedForm && DisplayMessageEvent!=null)
            {
                // The handler's result is not used, and returning here keeps the standard box from
                // also appearing.
                DialogResult dr = DisplayMessageBox(owner ,eMessageBoxType.Warning,msg, caption);
                return;
            }
            MessageBox.Show(owner, msg, caption, MessageBoxButtons.OK,
                                   MessageBoxIcon.Warning);

        }
        /// <summary>
        /// 错误消息显示
        /// </summary>
        public static void Error(IWin32Window owner, string msg, string caption)
        {
            // Same behaviour as MSG_E, including the warning icon and the custom-handler route.
            MSG_E(owner, msg, caption);
        }
        /// <summary>
        /// 消息显示
        /// </summary>
        public static void MSG_I(IWin32Window owner, string msg, string caption)
        {
            // As with errors, the standard box still appears when no handler is registered.
            if (m_UseCustomizedForm && DisplayMessageEvent!=null)
            {
                DialogResult dr = DisplayMessageBox(owner,eMessageBoxType.Information, msg, caption);
                return;
            }
            // Reached when the flag is false or no handler is registered.
            MessageBox.Show(owner, msg, caption, MessageBoxButtons.OK,MessageBoxIcon.Information);
        }
        /// <summary>
        /// 消息显示
        /// </summary>
        public static void Information(IWin32Window owner, string msg, string caption)
        {
            MSG_I(owner, msg, caption);
        }
        #endregion



        #region 全部静态的消息提示音，集中管理
        /// <summary>
        /// Maps each sound type onto the matching System.Media.SystemSounds entry and plays it.
        /// </summary>
        public static void PlaySystemSound(eSystemSoundType soundtype)
        {
            switch (soundtype)
            {
                case eSystemSoundType.Asterisk:
                    System.Media.SystemSounds.Asterisk.Play();
                    break;
                case eSystemSoundType.Beep:
                    System.Media.SystemSounds.Beep.Play();
                    break;
                case eSystemSoundType.Exclamation:
                    System.Media.SystemSounds.Exclamation.Play();
                    break;
                case eSystemSoundType.Hand:
                    System.Media.SystemSounds.Hand.Play();
                    break;
                case eSystemSoundType.Question:
                    System.Media.SystemSounds.Question.Play();
                    break;
                // Any value not listed above, such as a cast integer, plays the Beep sound instead
                // of doing nothing.
                default:
                    System.Media.SystemSounds.Beep.Play();
                    break;
            }
        }
        #endregion
    }
}
