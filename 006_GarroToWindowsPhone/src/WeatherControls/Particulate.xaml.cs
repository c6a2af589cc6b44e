/*
 * A single particle drifts across a Canvas and is moved by a handler on every rendered frame.
 * SetInitialProperties picks a random speed, size, opacity and start position. MoveSnowFlake then
 * advances the particle's x and y phase values each frame. It normally falls, with a cosine
 * sideways sway, and wraps back above the top after passing the bottom. In the windy branch it
 * instead travels right, with a vertical wobble, and wraps to the left edge.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GarroTo.Windows.Phone.WeatherControls
{
    public partial class Particulate
    {
        /// <summary>
        /// One shared generator keeps particles created in quick succession from drawing the same
        /// time-seeded sequence.
        /// </summary>
        private static Random randomNumber = new Random();

        double x;
        double y;
        double xSpeed;
        double ySpeed;
        double radius;
        double rotationRate;
        double scale;
        double alpha;
        bool isWindy = false;
        private Point StageSize { get; set; }

        public Particulate()
        {
            InitializeComponent();
            DesignerProperties.GetIsInDesignMode(this);
            // The particle moves on the static Rendering event only while it is on screen: a
            // particle that is cleared away, or whose page is left, lets go of the event, and one
            // that is shown again takes it up once more.
            Loaded += (sender, e) => CompositionTarget.Rendering += MoveSnowFlake;
            Unloaded += (sender, e) => CompositionTarget.Rendering -= MoveSnowFlake;
        }

        public void SetInitialProperties(int stageWidth, int stageHeight)
        {
            isWindy = false;

            // Per frame, xSpeed falls in [0, 0.05) and ySpeed in [0.01, 2.01) pixels. Scale gives
            // a size from 0.05 to just under 10.05 pixels, and alpha falls in [0.1, 1.1).
            xSpeed = randomNumber.NextDouble() / 20.0;
            ySpeed = .01 + (randomNumber.NextDouble() * 2);

            radius = randomNumber.NextDouble();
            scale = .01 + (randomNumber.NextDouble() * 2);
            alpha = .1 + randomNumber.NextDouble();

            // Random.Next returns a value from 0 up to one less than the stage size, and it throws
            // if that size is negative.
            Canvas.SetLeft(this, randomNumber.Next(stageWidth));
            Canvas.SetTop(this, randomNumber.Next(stageHeight));

            StageSize = new Point(stageWidth, stageHeight);

            // Seeding y from the random top makes the first frames of falling start where the
            // particle was placed.
            y = Canvas.GetTop(this);

            Width = 5 * scale;
            Height = 5 * scale;
            
            Opacity = alpha;
        }

        private void MoveSnowFlake(object sender, EventArgs e)
        {
            x += xSpeed;
            y += ySpeed;

            if (isWindy)
            {
                Canvas.SetLeft(this, x);
                Canvas.SetTop(this, Canvas.GetTop(this) + radius * Math.Cos(y));

                Rotation.Angle += rotationRate;

                if (Canvas.GetLeft(this) > StageSize.X)
                {
                    Canvas.SetLeft(this, -ActualWidth - 10);
                    x = Canvas.GetLeft(this);
                }
            }
            else
            {
                Canvas.SetTop(this, y);
                // The sway adds radius·cos(x) pixels to the current left on each frame. For
                // example, with xSpeed 0.02, the direction reverses about every 157 frames.
                Canvas.SetLeft(this, Canvas.GetLeft(this) + radius * Math.Cos(x));

                if (Canvas.GetTop(this) > StageSize.Y)
                {
                    // A particle 6 pixels tall is moved to top −16, just out of view. Resetting y
                    // keeps the next frame's fall going from there.
                    Canvas.SetTop(this, -ActualHeight - 10);
                    y = Canvas.GetTop(this);
                }
            }
        }
    }
}
