/*
 * Captures a 71 by 21 pixel block of the screen starting at point (302, 302) and redraws each
 * pixel as a clickable coloured square in SquareGrid. ShowGridPixel calls CaptureAndShowPixels,
 * which gets the pixels from CaptureScreen and passes them to ShowRectanglePixelsColor, which
 * calls AddPixel once per pixel. Clicking a square puts its hex colour in HexColor, and OK writes
 * that text to a file and ends the process. SquareGrid stays hidden until the first capture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.IO;

namespace ReturnColors
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window 
    {
        private System.Windows.Controls.Image zoomedImage;

        public MainWindow()
        {
            InitializeComponent();
            SquareGrid.Visibility = Visibility.Hidden;

        }
        public void AddPixel(string hexcolor, int x , int y)
        {


            var style = this.FindResource("PixelGrid") as Style;

            Color color = (Color)ColorConverter.ConvertFromString(hexcolor);

            // Création d'un carré (rectangle)
            var square = new Grid();
            square.Style = style;
            square.Width = 15;
            square.Height = 15;
            // Each square takes 15 units plus a 2-unit gap, offset by 50 left and 20 down; for x =
            // 3, y = 2 the margin is 3*17+50 = 101 left and 2*17+20 = 54 top.
            square.Margin = new System.Windows.Thickness((2 *  x )+ (x*square.Width)+50 ,(2 * y) + (y*square.Height)+ 20, 0, 0);

            // Définir les propriétés du carré
            square.Background = new SolidColorBrush(color);

            // Alignement du carré dans la grille
            square.HorizontalAlignment = HorizontalAlignment.Left;
            square.VerticalAlignment = VerticalAlignment.Top;

            // The lambda captures this square's own hexcolor, so a click reports the colour of the
            // square that was clicked.
            square.PreviewMouseLeftButtonDown += (sender, e) => Square_Click(sender, e, hexcolor);
            // Ajouter le carré à la grille
            this.SquareGrid.Children.Add(square);
        }


        private void Square_Click(object sender, MouseButtonEventArgs e, string hexcolor)
        {
            this.HexColor.Text = hexcolor;
        }

        private void ShowRectanglePixelsColor(InteropBitmap interopBitmap)
        {
            int rectX = 0;
            int rectY = 0;
            int rectWidth = 71;
            int rectHeight = 21;

            // The buffer is sized for 4 bytes per pixel with no row padding, so rows are exactly
            // PixelWidth * 4 bytes apart.
            int stride = interopBitmap.PixelWidth * 4; // 4 octets par pixel (BGRA)
            byte[] pixelData = new byte[stride * interopBitmap.PixelHeight];
            interopBitmap.CopyPixels(pixelData, stride, 0);
            // The rectangle starts at 0 and has the same 71 by 21 size as the capture, so every
            // captured pixel is read.
            for (int y = rectY; y < rectY + rectHeight; y++)
            {
                for (int x = rectX; x < rectX + rectWidth; x++)
                {
                    // Calculer l'indice du pixel dans le tableau de données
                    int pixelIndex = (y * interopBitmap.PixelWidth + x) * 4;

                    // Obtenir les composantes de couleur
                    byte r = pixelData[pixelIndex + 2];
                    byte g = pixelData[pixelIndex + 1];
                    byte b = pixelData[pixelIndex + 0];
                    // X2 gives two uppercase hex digits per channel and alpha is dropped; r = 255,
                    // g = 128, b = 0 gives "FF8000".
                    string hexColor = $"{r:X2}{g:X2}{b:X2}";
                    AddPixel("#" + hexColor, x, y);
                }
            }
        }
        public void  CaptureAndShowPixels()
        {
            // The position is in screen pixels, and the size must match the rectangle read in
            // ShowRectanglePixelsColor, or the reads there overrun the buffer.
            InteropBitmap interopBitmap = CaptureScreen(302, 302, 71, 21);
            ShowRectanglePixelsColor(interopBitmap);
            SquareGrid.Visibility = Visibility .Visible ;
        }
        private void ShowGridPixel(object sender, MouseEventArgs e)
        {
            CaptureAndShowPixels();

        }

        /// <summary>
        /// WriteAllText replaces any earlier content. If no square was clicked, whatever HexColor
        /// already holds is written.
        /// </summary>
        private void OK(object sender, MouseEventArgs e)
        {
            try
            {
                // Chemin du fichier
                string cheminFichier = @"C:\Green.txt";

                // Écrire dans le fichier après avoir vidé le contenu
                File.WriteAllText(cheminFichier, HexColor.Text);

                 
            }
            catch (Exception ex)
            {
                // A failed write is shown, and the window stays open with the colour still selected.
                MessageBox.Show("Une erreur s'est produite : " + ex.Message);
                return;
            }

            // Fermer l'application
            Environment.Exit(0);
        }


        private InteropBitmap CaptureScreen(int x, int y, int width, int height)
        {
            // A null window handle gives the device context of the whole screen.
            IntPtr hDesktopDC = NativeMethods.GetDC(IntPtr.Zero);
            IntPtr hCaptureDC = NativeMethods.CreateCompatibleDC(hDesktopDC);
            IntPtr hCaptureBitmap = NativeMethods.CreateCompatibleBitmap(hDesktopDC, width, height);
            // The bitmap must be selected into the memory context so that BitBlt draws into it.
            // The previous object is kept so that it can be put back.
            IntPtr hOldBitmap = NativeMethods.SelectObject(hCaptureDC, hCaptureBitmap);

            NativeMethods.BitBlt(hCaptureDC, 0, 0, width, height, hDesktopDC, x, y, NativeMethods.SRCCOPY);
            // Putting the old object back frees the bitmap from the context before the context is
            // deleted and the bitmap is converted.
            NativeMethods.SelectObject(hCaptureDC, hOldBitmap);

            NativeMethods.ReleaseDC(IntPtr.Zero, hDesktopDC);
            NativeMethods.DeleteDC(hCaptureDC);

            // The bitmap source holds its own copy of the pixels, so the GDI bitmap is deleted after.
            InteropBitmap interopBitmap = Imaging.CreateBitmapSourceFromHBitmap(
                hCaptureBitmap,
                IntPtr.Zero,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions()) as InteropBitmap;
            NativeMethods.DeleteObject(hCaptureBitmap);
            return interopBitmap;
        }
    }
    /// <summary>
    /// These are Win32 GDI and user32 entry points, used only by CaptureScreen to copy screen
    /// pixels into a memory bitmap.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// This raster operation copies the source pixels to the destination unchanged.
        /// </summary>
        public const int SRCCOPY = 0x00CC0020;

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
