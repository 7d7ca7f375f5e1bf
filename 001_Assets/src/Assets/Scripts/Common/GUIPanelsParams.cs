/*
 * Static slots that a caller fills with a title, body text and callbacks before opening the
 * confirm or message panel. Nothing here resets them.
 */
using System;
namespace TimeManagerEngine
{
    // Тексты и обработчики для ConfirmPanel и MessagePanel.
    public static class GUIPanelsParams
    {
        public static string confirmTitle;
        public static string confirmBody;
        public static Action OnConfirmYes;
        public static Action OnConfirmNo;

        public static string messageTitle;
        public static string messageBody;
        public static Action OnMessageOk;
    }
}
