// Stand-in for the Acr.UserDialogs package (not served here): what an action sheet shows and what each choice runs.
using System;
using System.Collections.Generic;
using Splat;

namespace Acr.UserDialogs
{
    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; set; }

        public Action Action { get; set; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; set; }

        public ActionSheetOption Cancel { get; set; }

        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();

        public ActionSheetConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ActionSheetConfig SetCancel(string text = null, Action action = null)
        {
            Cancel = new ActionSheetOption(text ?? "Cancel", action);
            return this;
        }

        /// <summary>
        /// This stub drops the icon; the real Acr.UserDialogs option keeps it as its ItemIcon.
        /// </summary>
        public ActionSheetConfig Add(string text, Action action = null, IBitmap icon = null)
        {
            Options.Add(new ActionSheetOption(text, action));
            return this;
        }
    }
}
