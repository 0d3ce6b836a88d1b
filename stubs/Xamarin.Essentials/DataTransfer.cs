// Stand-in for Xamarin.Essentials' share sheet (DataTransfer, which the real package no longer has): a share is printed to standard output.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Uri { get; set; }
    }

    public static class DataTransfer
    {
        /// <summary>
        /// Raised with each request after it is printed, for whatever stands in for the share sheet.
        /// </summary>
        public static event EventHandler<ShareTextRequest> Requested;

        /// <summary>
        /// Prints one line: "Share: " then the title, text and uri that are set, joined by " | ".
        /// </summary>
        public static Task RequestAsync(ShareTextRequest request)
        {
            var parts = new[] { request.Title, request.Text, request.Uri }.Where(p => !string.IsNullOrEmpty(p));
            Console.WriteLine("Share: " + string.Join(" | ", parts));
            Requested?.Invoke(null, request);
            return Task.CompletedTask;
        }
    }
}
