// Stands in for the review server's web site: ILegalReviewFacade at <url>/API/V1/Facade.svc with
// the binding the client library builds (binary messages over HTTP, anonymous here), and the
// document downloads at <url>/API/V1/Download, all on localhost.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mime;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace LegalReviewServer
{
    public sealed class ReviewServer : IDisposable
    {
        private readonly ServiceHost host;
        private readonly HttpListener downloads = new HttpListener();
        private readonly List<Matter> matters;

        /// <summary>
        /// Loads the data folder and starts both sides on the port.
        /// </summary>
        public ReviewServer(string dataFolder, int port)
        {
            Url = new Uri("http://localhost:" + port + "/");
            matters = ReviewData.Load(dataFolder);

            // Exact host names make the service listen on localhost only, where the download
            // listener below shares its port.
            var transport = new HttpTransportBindingElement { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue, HostNameComparisonMode = HostNameComparisonMode.Exact };
            host = new ServiceHost(new LegalReviewFacade(matters));
            host.AddServiceEndpoint(typeof(BelraRia.EDiscovery.Review.API.Contracts.V1.ILegalReviewFacade),
                new CustomBinding(new BinaryMessageEncodingBindingElement(), transport), new Uri(Url, "API/V1/Facade.svc"));
            host.Open();

            downloads.Prefixes.Add(new Uri(Url, "API/V1/Download/").ToString());
            downloads.Start();
            Task.Run(Listen);
        }

        public Uri Url { get; }

        private async Task Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await downloads.GetContextAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        /// <summary>
        /// Answers API/V1/Download?matterId=&amp;documentId=&amp;view=[&amp;imageName=] with the view's
        /// file, or with the named image next to it (the images of a zyxmltiff document).
        /// </summary>
        private void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                var query = context.Request.QueryString;
                Matter matter = matters.Find(m => m.Id == long.Parse(query["matterId"]));
                string file = matter?.ViewFile(long.Parse(query["documentId"]), int.Parse(query["view"]));
                string imageName = query["imageName"];
                if (file != null && !string.IsNullOrEmpty(imageName))
                {
                    file = imageName == Path.GetFileName(imageName) ? Path.Combine(Path.GetDirectoryName(file), imageName) : null;
                }
                if (file == null || !File.Exists(file))
                {
                    response.StatusCode = (int)HttpStatusCode.NotFound;
                    return;
                }
                response.ContentType = "application/octet-stream";
                response.AddHeader("Content-Disposition", new ContentDisposition { FileName = Path.GetFileName(file) }.ToString());
                using (FileStream stream = File.OpenRead(file))
                {
                    response.ContentLength64 = stream.Length;
                    stream.CopyTo(response.OutputStream);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentNullException || ex is OverflowException)
            {
                response.StatusCode = (int)HttpStatusCode.BadRequest;
            }
            finally
            {
                response.Close();
            }
        }

        public void Dispose()
        {
            downloads.Close();
            host.Close();
        }
    }
}
