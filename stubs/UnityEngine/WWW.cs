// Stand-in for Unity's WWW, not the engine: a real HTTP GET (a static HttpClient, which honours
// HTTP_PROXY) run in the background; a coroutine that yields it resumes once it is done.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();

        internal readonly Task request;

        public WWW(string url)
        {
            request = Task.Run(() => Fetch(url));
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        public byte[] bytes { get; private set; } = new byte[0];

        /// <summary>Null on success; the failure, or the status of a non-success answer.</summary>
        public string error { get; private set; }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>A new texture from the downloaded bytes.</summary>
        public Texture2D texture
        {
            get
            {
                var image = new Texture2D(2, 2);
                image.LoadImage(bytes);
                return image;
            }
        }

        private async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
