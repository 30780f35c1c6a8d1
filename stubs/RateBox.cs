// Stand-in for PaperPlaneTools' RateBox plug-in (not the plug-in itself): the rate-this-app prompt.
// Show prints the title, the message and the three buttons of DefaultTextSettings; no store is asked.
using UnityEngine;

namespace PaperPlaneTools
{
    public class RateBoxTextSettings
    {
        public string Title;
        public string Message;
        public string RateButtonTitle;
        public string PostponeButtonTitle;
        public string RejectButtonTitle;
    }

    public class RateBox
    {
        static RateBox instance;

        public RateBoxTextSettings DefaultTextSettings = new RateBoxTextSettings();

        public static RateBox Instance { get { return instance ?? (instance = new RateBox()); } }

        public void Show()
        {
            var s = DefaultTextSettings;
            Debug.Log("RateBox: " + s.Title + " / " + s.Message + " [" + s.RateButtonTitle + "] [" + s.PostponeButtonTitle + "] [" + s.RejectButtonTitle + "]");
        }
    }
}

namespace RateBoxExample { }
