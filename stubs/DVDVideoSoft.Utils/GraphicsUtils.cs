// Stand-in for DVDVideoSoft.Utils.GraphicsUtils: fits a video thumbnail into the list's picture size.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DVDVideoSoft.Utils
{
    public static class GraphicsUtils
    {
        // Scales the picture to cover width x height and cuts the middle part (dropping letterbox edges).
        public static Image AdjustYouTubeThumbnail(Image image, int width, int height)
        {
            if (image == null)
                return null;
            float scale = Math.Max((float)width / image.Width, (float)height / image.Height);
            float w = image.Width * scale, h = image.Height * scale;
            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, (width - w) / 2, (height - h) / 2, w, h);
            }
            return result;
        }
    }
}
