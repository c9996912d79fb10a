// Stand-in for the ZedGraph vendor library (assembly ZedGraph.Web), written from the portal's callers.
// The web control: when it renders, the page fills a graph pane in its RenderGraph handler, the
// pane is drawn into a PNG under ~/ZedGraphImages/ and the control writes an <img> tag for it.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ZedGraph
{
    public enum RenderModeType
    {
        ImageTag
    }
}

namespace ZedGraph.Web
{
    public delegate void ZedGraphWebControlEventHandler(ZedGraphWeb webObject, Graphics g, MasterPane pane);

    public class ZedGraphWeb : WebControl
    {
        private const string ImageFolder = "~/ZedGraphImages/";
        private static readonly TimeSpan ImageLifetime = TimeSpan.FromMinutes(30);

        public ZedGraphWeb()
            : base(HtmlTextWriterTag.Img)
        {
        }

        // The control always writes an <img> tag (ImageTag).
        public RenderModeType RenderMode { get; set; }

        public event ZedGraphWebControlEventHandler RenderGraph;

        protected override void Render(HtmlTextWriter writer)
        {
            int width = Pixels(Width, 400);
            int height = Pixels(Height, 300);
            string name = "zg_" + Guid.NewGuid().ToString("N") + ".png";
            string folder = Context.Server.MapPath(ImageFolder);
            Directory.CreateDirectory(folder);
            RemoveOldImages(folder);

            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                MasterPane master = new MasterPane();
                master.Rect = new RectangleF(0, 0, width, height);
                GraphPane pane = new GraphPane();
                pane.Rect = master.Rect;
                master.Add(pane);
                g.Clear(Color.White);

                ZedGraphWebControlEventHandler handler = RenderGraph;
                if (handler != null)
                {
                    handler(this, g, master);
                }
                master.Draw(g);
                bitmap.Save(Path.Combine(folder, name), ImageFormat.Png);
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveUrl(ImageFolder + name));
            writer.AddAttribute(HtmlTextWriterAttribute.Width, width.ToString(CultureInfo.InvariantCulture));
            writer.AddAttribute(HtmlTextWriterAttribute.Height, height.ToString(CultureInfo.InvariantCulture));
            writer.AddAttribute(HtmlTextWriterAttribute.Alt, string.Empty);
            if (!string.IsNullOrEmpty(CssClass))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, CssClass);
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
        }

        private static int Pixels(Unit unit, int fallback)
        {
            return unit.IsEmpty || unit.Type != UnitType.Pixel || unit.Value < 1 ? fallback : (int)unit.Value;
        }

        // Images are read by the browser right after the page, so old ones are removed.
        private static void RemoveOldImages(string folder)
        {
            try
            {
                foreach (string file in Directory.GetFiles(folder, "zg_*.png"))
                {
                    if (DateTime.UtcNow - File.GetLastWriteTimeUtc(file) > ImageLifetime)
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
