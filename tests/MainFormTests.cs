/*
 * Checks MainForm's game behaviour by driving a real, shown form through reflection, reaching its
 * private fields and handlers and raising control events the way user input does. Start clicks the
 * title picture and then switches the timer off, so later calls to Tick each invoke the tick
 * handler exactly once. Step writes the ball's position and velocity fields, ticks, and reads the
 * velocity back. Miss builds on Step, so Start must come before Step, Miss or Tick in a test.
 */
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
        /// <summary>
        /// Reaches private designer fields such as "bricks" and protected members such as OnClick,
        /// which public-only lookups would not find.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// xunit builds a new class instance for each test, so every test gets its own fresh form.
        /// </summary>
        readonly MainForm form = new MainForm();

        public MainFormTests()
        {
            // A control's Visible reads true only once its form is displayed, so without Show the
            // visibility asserts could not pass.
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// An unknown name makes GetField return null, so a renamed field fails with
        /// NullReferenceException rather than a clear message.
        /// </summary>
        T Field<T>(string name) => (T)typeof(MainForm).GetField(name, Any).GetValue(form);
        void SetField(string name, object value) => typeof(MainForm).GetField(name, Any).SetValue(form, value);
        Control Ctl(string name) => Field<Control>(name);

        // Raises an event the way a user's input does, so the designer's wiring is used.
        static void Raise(Control control, string onEvent, EventArgs e) =>
            typeof(Control).GetMethod(onEvent, Any, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });

        /// <summary>
        /// The arrow buttons are pressed through OnMouseDown with the left button, one click, at
        /// point (1,1).
        /// </summary>
        static void Press(Control button) => Raise(button, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));

        // Starts a game with the timer off, so each Tick is one deterministic step.
        Button[] Start()
        {
            Raise(Ctl("headpiece"), "OnClick", EventArgs.Empty);
            // Disabling the timer stops real ticks from moving the ball between the test's own
            // steps.
            Field<Timer>("gameTimer").Enabled = false;
            return Field<Button[]>("bricks");
        }

        /// <summary>
        /// Calls the handler directly with the form as sender, so a step runs even while the timer
        /// is disabled.
        /// </summary>
        void Tick() => typeof(MainForm).GetMethod("gameTimer_Tick", Any).Invoke(form, new object[] { form, EventArgs.Empty });

        // Places the ball, gives it a velocity, steps once and returns the new velocity.
        (int x, int y) Step(int left, int top, int xr, int yr)
        {
            Ctl("ball").Location = new Point(left, top);
            SetField("ballXR", xr);
            SetField("ballYR", yr);
            Tick();
            // Reading the velocity back shows whether this one step reversed either axis.
            return (Field<int>("ballXR"), Field<int>("ballYR"));
        }

        void Miss()
        {
            Control ball = Ctl("ball");
            // Starting one pixel above form.Height - 3 * ball.Height, a downward step of 2 ends
            // one pixel past that line, and the tests count this as a miss.
            Step(ball.Left, form.Height - ball.Height * 3 - 1, 2, 2);
        }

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

        [Fact]
        public void ArrowsMoveThePaddleWithinTheForm()
        {
            Start();
            Control platform = Ctl("platform");
            int left = platform.Left;

            Press(Ctl("rightBtn"));
            // Each press moves the paddle 15 pixels.
            Assert.Equal(left + 15, platform.Left);
            Press(Ctl("leftBtn"));
            Assert.Equal(left, platform.Left);

            platform.Left = form.Width - platform.Width - 15;
            Press(Ctl("rightBtn"));
            Assert.Equal(form.Width - platform.Width - 15, platform.Left);
            platform.Left = 15;
            Press(Ctl("leftBtn"));
            Assert.Equal(15, platform.Left);
        }

        [Fact]
        public void BallMovesBouncesAndBreaksBricks()
        {
            Button[] bricks = Start();
            Control ball = Ctl("ball"), platform = Ctl("platform");

            Step(200, 200, 2, -2);
            Assert.Equal(new Point(202, 198), ball.Location);

            // A ball past the left edge at -1 has its horizontal sign flipped to positive, while
            // the vertical velocity is kept.
            Assert.Equal((2, -2), Step(-1, 200, -2, -2));
            // The right wall lies at form.Width - 2 * ball.Width: one pixel short of it, a step of
            // +2 crosses it and flips xr.
            Assert.Equal((-2, -2), Step(form.Width - ball.Width * 2 - 1, 200, 2, -2));
            Assert.Equal((2, 2), Step(200, 1, 2, -2));
            // Set 5 pixels into the paddle's top band while moving down, the ball is turned
            // upward.
            Assert.Equal((2, -2), Step(platform.Left + 10, platform.Top - platform.Height + 5, 2, 2));

            Button brick = bricks[3];
            // Three pixels inside a visible brick, an upward ball is turned down and the brick is
            // hidden.
            Assert.Equal((2, 2), Step(brick.Left + 10, brick.Top + 3, 2, -2));
            Assert.False(brick.Visible);
        }

        [Fact]
        public void MissCostsALifeAndRestsTheBallOnThePaddle()
        {
            Start();
            Control ball = Ctl("ball"), platform = Ctl("platform");

            Miss();

            Assert.Equal((0, 0), (Field<int>("ballXR"), Field<int>("ballYR")));
            Assert.False(Ctl("health3").Visible);
            Assert.True(Ctl("health2").Visible);
            // After a miss the ball's left edge sits at the paddle's horizontal centre.
            Assert.Equal(platform.Left + platform.Width / 2, ball.Left);
            Assert.True(Ctl("messageLbl").Visible);
            Assert.Equal("Click on the platform", Ctl("messageLbl").Text);
            Assert.False(Ctl("rightBtn").Visible || Ctl("leftBtn").Visible);
        }

        [Fact]
        public void ClickingThePlatformRelaunchesTheBall()
        {
            Start();
            Miss();

            Raise(Ctl("platform"), "OnClick", EventArgs.Empty);

            Assert.Equal((2, -2), (Field<int>("ballXR"), Field<int>("ballYR")));
            Assert.False(Ctl("messageLbl").Visible);
            Assert.True(Ctl("rightBtn").Visible && Ctl("leftBtn").Visible);
            // After a relaunch the paddle stands at a left of 162.
            Assert.Equal(162, Ctl("platform").Left);
        }

        [Fact]
        public void ThirdMissEndsTheGame()
        {
            Start();
            Miss();
            Miss();
            Assert.False(Ctl("health2").Visible);
            Miss();

            Assert.Equal("Game Over", Ctl("messageLbl").Text);
            Assert.Equal(Color.Red, Ctl("messageLbl").ForeColor);
            Assert.True(Ctl("messageLbl").Visible);
            Assert.False(Ctl("ball").Visible || Ctl("health1").Visible || Ctl("platform").Enabled);
        }

        [Fact]
        public void LastBrickWinsTheGame()
        {
            Button[] bricks = Start();
            foreach (Button b in bricks) b.Visible = false;
            // The timer is turned back on so the test can see the winning tick switch it off.
            Field<Timer>("gameTimer").Enabled = true;

            Tick();

            Assert.Equal("You Win", Ctl("messageLbl").Text);
            Assert.Equal(Color.Green, Ctl("messageLbl").ForeColor);
            Assert.True(Ctl("messageLbl").Visible);
            Assert.False(Ctl("ball").Visible);
            Assert.False(Field<Timer>("gameTimer").Enabled);
        }

        // The rules the jobs rest on.

        [Fact]
        public void PaddleDoesNotBounceWhileTheMessageShows()
        {
            Start();
            Control platform = Ctl("platform");
            Miss();

            // With the message showing, the same overlap that bounces the ball in the earlier test
            // leaves (2,2) unchanged.
            Assert.Equal((2, 2), Step(platform.Left + 10, platform.Top - platform.Height + 5, 2, 2));
        }

        [Fact]
        public void HiddenBrickNeitherTurnsTheBallNorCountsAsLeft()
        {
            Button[] bricks = Start();
            Button brick = bricks[3];
            // This hides every brick except the last, including index 3, so one brick remains and
            // the win message must not appear.
            for (int i = 0; i < bricks.Length - 1; i++) bricks[i].Visible = false;

            Assert.Equal((2, -2), Step(brick.Left + 10, brick.Top + 3, 2, -2));
            Assert.False(Ctl("messageLbl").Visible);
        }
    }
}
