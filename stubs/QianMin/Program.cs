// Stand-in for the signature program outside this code that the user window (frmUserAdd, button
// "启动签名程序") starts: a window to write a signature with the mouse and copy it to the clipboard,
// from where frmUserAdd pastes it ("贴入"). See README.md, "Stand-ins".
using System;
using System.Drawing;
using System.Windows.Forms;

static class QianMin
{
    [STAThread]
    static void Main()
    {
        Bitmap bmp = new Bitmap(300, 150);
        using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.White);
        Form form = new Form { Text = "签名", ClientSize = new Size(300, 185) };
        PictureBox pic = new PictureBox { Image = bmp, Size = bmp.Size };
        Button copy = new Button { Text = "复制", Location = new Point(220, 155) };
        Point last = Point.Empty;
        pic.MouseDown += (s, e) => last = e.Location;
        pic.MouseMove += (s, e) =>
        {
            if (e.Button != MouseButtons.Left) return;
            using (Graphics g = Graphics.FromImage(bmp)) g.DrawLine(new Pen(Color.Black, 2), last, e.Location);
            last = e.Location;
            pic.Invalidate();
        };
        copy.Click += (s, e) => Clipboard.SetImage(bmp);
        form.Controls.Add(pic);
        form.Controls.Add(copy);
        Application.Run(form);
    }
}
