/*
 * Runs a small brick-breaking game on a WinForms form driven by a timer. Clicking the title
 * picture builds 14 brick buttons in two rows, shows the play controls and starts the timer, and
 * clicking the platform launches the ball. Each tick moves the ball, bounces it off the walls, the
 * platform and the bricks, hides any brick it hits, then checks whether every brick is hidden. The
 * ball's step fields and the life count are shared by the tick, click and end-of-game methods. The
 * brick array is filled only when the picture is clicked, and the timer starts only after that.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Arkanoid_1._0
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Pixel steps added to the ball's position on each tick; every later assignment sets them
        /// to 2, -2 or 0.
        /// </summary>
        int ballXR = -2;
        int ballYR = 0;
        /// <summary>
        /// Remaining lives, matching the three red health bars.
        /// </summary>
        int health = 3;

        /// <summary>
        /// Indexes 0–6 form the upper row and 7–13 the lower row; all entries are null until
        /// headpiece_Click fills them.
        /// </summary>
        Button[] bricks = new Button[14];

        public MainForm()
        {
            InitializeComponent();
        }

        private void gameTimer_Tick(object sender, EventArgs e)
        {
            MoveBall();

            // Any visible brick clears this flag, so YouWin runs only when all 14 are hidden.
            bool allBricksBroken = true;

            for (int i = 0; i < bricks.Length; i++)
            {
                if (bricks[i].Visible == true)
                {
                    allBricksBroken = false;
                }
            }

            if (allBricksBroken == true)
            {
                YouWin();
            }
        }

        private void MoveBall()
        {
            ball.Left += ballXR;
            ball.Top += ballYR;

            if (ball.Left < 0) ballXR = 2;
            // Width is the form's outer width, so the margin of two ball widths keeps the ball
            // inside the visible client area.
            if (ball.Left > this.Width - ball.Width * 2) ballXR = -2;

            if (ball.Top < 0) ballYR = 2;
            // With the designer layout, the hit line is 272 - 20 + 6 = 258. The ball bounces up
            // only while the message is hidden, meaning play has been launched.
            if (ball.Top > platform.Top - platform.Height + 6 && ball.Left > platform.Left && ball.Left < platform.Left+platform.Width)
            {
                if (messageLbl.Visible == false)
                {
                    ballYR = -2;
                }
            }
            if (ball.Top > this.Height - ball.Height * 3)
            {
                ballXR = 0;
                ballYR = 0;
                health--;

                // Parks the stopped ball at the platform's centre on that same hit line until the
                // platform is clicked again.
                ball.Left = platform.Left + (platform.Width / 2);
                ball.Top = platform.Top - platform.Height + 6;

                platform.Enabled = true;
                messageLbl.Visible = true;
                rightBtn.Visible = false;
                leftBtn.Visible = false;

                // Each lost life hides one bar, right to left; GameOver hides the last one.
                if (health == 0)
                {
                    GameOver();
                }
                else if (health == 2)
                {
                    health3.Visible = false;
                }
                else if (health == 1)
                {
                    health2.Visible = false;
                }
            }

            for (int i = 0; i < bricks.Length; i++)
            {
                if (bricks[i].Visible == true)
                {
                    // For an upper-row brick (top 50, height 23), a hit needs 50 < ball.Top < 67
                    // with the ball's left edge inside the brick's span.
                    if (ball.Top < bricks[i].Top + bricks[i].Height - 6 &&
                        ball.Left > bricks[i].Left && ball.Left < bricks[i].Left + bricks[i].Width &&
                        ball.Top > bricks[i].Top)
                    {
                        bricks[i].Visible = false;

                        // A hit flips the vertical direction, so the ball rebounds whichever way
                        // it was travelling.
                        if (ballYR == 2)
                        {
                            ballYR = -2;
                        }
                        else
                        {
                            ballYR = 2;
                        }
                    }
                }
            }
        }

        private void platform_Click(object sender, EventArgs e)
        {
            ballXR = 2;
            ballYR = -2;
            platform.Enabled = false;
            messageLbl.Visible = false;
            rightBtn.Visible = true;
            leftBtn.Visible = true;
            // Re-centres the platform for each launch.
            platform.Left = 162; //for the middle position
        }

        private void GameOver()
        {
            ball.Visible = false;
            platform.Enabled = false;
            messageLbl.Visible = true;
            messageLbl.Text = "Game Over";
            messageLbl.ForeColor = Color.Red;
            messageLbl.Left = 115;

            health1.Visible = false;
        }

        private void YouWin()
        {
            ball.Visible = false;
            platform.Enabled = false;
            messageLbl.Visible = true;
            messageLbl.Text = "You Win";
            messageLbl.ForeColor = Color.Green;
            messageLbl.Left = 140;
            // Stopping the timer ends the per-tick win check, so YouWin does not run again.
            gameTimer.Enabled = false;
        }

        private void headpiece_Click(object sender, EventArgs e)
        {
            headpiece.Visible = false;
            rightBtn.Visible = true;
            leftBtn.Visible = true;
            platform.Visible = true;
            platform.Enabled = false;
            ball.Visible = true;

            health1.Visible = true;
            health2.Visible = true;
            health3.Visible = true;

            for (int i = 0; i < bricks.Length / 2; i++)
            {
                Button b = new Button();
                b.Text = "";
                b.BackColor = Color.FromArgb(128, 64, 0);
                b.Height = 23;
                // Seven bricks of a seventh of the form width fill one row.
                b.Width = this.Width / 7;
                b.Enabled = false;

                b.Top = 50;
                b.Left = i * b.Width;

                bricks[i] = b;

                this.Controls.Add(b);
            }

            for (int i = bricks.Length / 2; i < bricks.Length; i++)
            {
                Button b = new Button();
                b.Text = "";
                b.BackColor = Color.FromArgb(128, 64, 0);
                b.Height = 23;
                b.Width = this.Width / 7;
                b.Enabled = false;

                b.Top = 50 + b.Height;
                // For i = 7 this gives 7·w − Width + 3, which is at most 3 because 7·w ≤ Width, so
                // the lower row starts at the left edge just like the upper row.
                b.Left = i * b.Width - this.Width + 3;

                bricks[i] = b;

                this.Controls.Add(b);
            }
            gameTimer.Enabled = true;
        }

        private void rightBtn_MouseDown(object sender, MouseEventArgs e)
        {
            // Moves in 15-pixel steps only while the platform stays fully inside the form.
            if (platform.Left < this.Width - platform.Width - 15)
            {
                platform.Left += 15;
            }
        }

        private void leftBtn_MouseDown(object sender, MouseEventArgs e)
        {
            if (platform.Left > 15)
            {
                platform.Left -= 15;
            }
        }
    }
}
