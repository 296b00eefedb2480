using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Arkanoid_1._0;
using Xunit;

namespace Arkanoid.Tests
{
    // One class, so xunit runs these one at a time: each shows its own MainForm.
    public class MainFormTests : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        readonly MainForm form = new MainForm();

        public MainFormTests()
        {
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        T Field<T>(string name) => (T)typeof(MainForm).GetField(name, Any).GetValue(form);
        Control Ctl(string name) => Field<Control>(name);

        // Raises an event the way a user's input does, so the designer's wiring is used.
        static void Raise(Control control, string onEvent, EventArgs e) =>
            typeof(Control).GetMethod(onEvent, Any, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });

        [Fact]
        public void ClickingTheTitlePictureLaysTheBricksAndStartsTheTimer()
        {
            Assert.NotNull(((PictureBox)Ctl("headpiece")).BackgroundImage);
            Assert.NotNull(form.Icon);

            Raise(Ctl("headpiece"), "OnClick", EventArgs.Empty);

            Assert.False(Ctl("headpiece").Visible);
            Assert.All(Field<Button[]>("bricks"), b => Assert.True(b.Visible));
            Assert.True(Ctl("platform").Visible && Ctl("ball").Visible && Ctl("health3").Visible && Ctl("rightBtn").Visible);
            Assert.True(Field<Timer>("gameTimer").Enabled);
        }
    }
}
