/*
 * Shows one image at a time from a folder of .jpg, .bmp and .png files, keeping a file named
 * default.* apart as a fallback view. Callers choose the image with setIndex or nextIndex and then
 * call showSymbol, and may reorder the list with changeOrder. Double-clicking toggles a borderless
 * maximized window, and closing the form disposes every loaded image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace syvidor
{
    public partial class frmImage : Form
    {
        public List<Image> symbols;
        private bool fullscreen = false;
        private int symbolIndex = 0;
        private Random rand = new Random();
        private Image defaultView;


        public frmImage(String path)
        {
            InitializeComponent();

            symbols = new List<Image>();
            string[] ext = new string[]{
            ".jpg",
            ".bmp",
            ".png"
			};
            // A missing folder loads nothing; a file that is no image is skipped silently.
            try
            {
                string[] images;
                // An empty path reads the Symbols folder under the working directory; extensions
                // are compared case-sensitively, so ".JPG" is skipped.
                if (path == "")
                    images=System.IO.Directory.GetFiles("Symbols", "*.*")
                                .Where(file => ext.Contains(Path.GetExtension(file)))
                                .ToArray();
                else
                    images = System.IO.Directory.GetFiles(path, "*.*")
                                .Where(file => ext.Contains(Path.GetExtension(file)))
                                .ToArray();
                foreach (String path2 in images)
                {
                    Image img;
                    try { img = Image.FromFile(path2); } catch (Exception) { continue; }
                    string name =Path.GetFileName(path2);
                    img.Tag = name;
                    // Only the part before the first dot is compared, so both "default.png" and
                    // "default.old.jpg" match.
                    if (name.Split('.')[0] == "default") defaultView = img;
                    else symbols.Add(img);
                }
            }catch (Exception e) { }
        }

        //metoda ktora vybere a zobrazi obrazok na pictureBox.
        public void showSymbol()
        {
            // ElementAt throws if the list is empty or symbolIndex is out of range, and setIndex
            // does not check the index.
            pictureBox1.Image = symbols.ElementAt(symbolIndex);
        }

        //return full list of symbols for displaying in fullscreen mode / shuffle etc.
        public List<Image> getSymbols()
        {
            return symbols;
        }

        private void frmImage_FormClosing(object sender, FormClosingEventArgs e)
        {
            pictureBox1.Image = null;
            // Image.FromFile keeps each file open until its image is disposed, so this releases
            // the files.
            symbols.ForEach(s => s.Dispose());
            symbols.Clear();
            if (defaultView != null) defaultView.Dispose();
        }

        //nastavi index symbolu na urceny zadanim.
        public void setIndex(int i)
        {
            symbolIndex = i;
        }

        //metoda ktora nastavi index o 1 viac, aby zobrazila sa dalsia fotka podla indexu.
        public int nextIndex()
        {
            try
            {

                symbolIndex++;
                // Wraps to 0 after the last image, e.g. with 3 images index 2 goes to 0; an empty
                // list also yields 0.
                if (symbolIndex >= symbols.LongCount()) symbolIndex = 0;
                return symbolIndex;
            }
            catch (Exception e)
            {
                return 0;
            }
        }

        public void setDefault()
        {
            pictureBox1.Image = defaultView;
        }

        //metoda na plne okno obrazku.
        private void doubleClick(object sender, EventArgs e)
        {
            if (fullscreen)
            {

                FormBorderStyle = FormBorderStyle.Sizable;
                WindowState = FormWindowState.Normal;
                pictureBox1.Size = Size;
                fullscreen = false;

            }
            else
            {

                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Maximized;
                // The picture box is not docked, so it is resized to the form by hand after each
                // toggle.
                pictureBox1.Size = Size;
                fullscreen = true;
            }

        }

        public void changeOrder(int i, Image selected)
        {
            // Index i counts after the removal, e.g. [A, B, C] with changeOrder(0, C) gives [C, A,
            // B]; an image not in the list is just inserted.
            symbols.Remove(selected);
            symbols.Insert(i, selected);
        }
    }
}
