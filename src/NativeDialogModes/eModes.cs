/*
 * Declares the native dialog modes: a web view or a fast app-switch share.
 */
namespace NativeDialogModes
{
   public enum eModes
   {
      WEBVIEW_DIALOG_MODE = 0,
      FAST_APP_SWITCH_SHARE_DIALOG = 1
   }
}
