/*
 * Builds DoubleAnimations for storyboards and rescales images into JPEG files. The animation
 * factories attach only a target name, so each result must be added to a Storyboard whose name
 * scope contains an element with that name. ScaleImage decodes the source, shrinks it through
 * scalePixelByWidth when it is over the pixel budget, and saves it.
 */
using System;
using System.Windows.Media.Animation;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows;

namespace GuiUtils
{
	public static class DrawingHelper
	{

		public static DoubleAnimation OpacityInAnimation(string target)
		{
			// Uses a default duration of half a second.
			return OpacityInAnimation(target,TimeSpan.FromSeconds(0.5));
		}


		/// <summary>
		/// Returns OpacityInAnimation for FrameworkElement
		/// </summary>
		/// <returns>DoubleAnimation</returns>
		public static DoubleAnimation OpacityInAnimation(string target, TimeSpan time)
		{
			DoubleAnimation doubleAnimation = new DoubleAnimation();
			doubleAnimation.From = 0;
			doubleAnimation.To = 1;
			doubleAnimation.Duration = new Duration(time);
			Storyboard.SetTargetName(doubleAnimation, target);
			Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(System.Windows.UIElement.OpacityProperty));
			return doubleAnimation;
		}
		public static DoubleAnimation ReverseRotationAnimation(string target, TimeSpan time)
		{
			DoubleAnimation doubleAnimation = new DoubleAnimation();
			doubleAnimation.From = 180;
			doubleAnimation.To = -180;
			doubleAnimation.Duration = new Duration(time);
			// No target property is attached here, unlike the opacity factories, so the caller
			// must call Storyboard.SetTargetProperty before the storyboard can run it.
			Storyboard.SetTargetName(doubleAnimation, target);
			return doubleAnimation;
		}
		/// <summary>
		/// Returns OpacityOutAnimation for FrameworkElement
		/// </summary>
		/// <returns>DoubleAnimation</returns>
		public static DoubleAnimation OpacityOutAnimation(string target)
		{
			return OpacityOutAnimation(target, TimeSpan.FromSeconds(0.5));
		}
		public static DoubleAnimation OpacityOutAnimation(string target,TimeSpan time)
		{
			DoubleAnimation doubleAnimation = new DoubleAnimation();
			doubleAnimation.From = 1;
			doubleAnimation.To = 0;
			doubleAnimation.Duration = new Duration(time);
			Storyboard.SetTargetName(doubleAnimation, target);
			Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(System.Windows.UIElement.OpacityProperty));
			return doubleAnimation;
		}

		public static Uri ScaleImage(Uri uri,string outPutFile,int maxPixel)
		{
			BitmapImage img = new BitmapImage(uri);
			// Width drops one pixel at a time at a fixed height-to-width ratio until the area is
			// at most maxPixel pixels; e.g. 1000x1000 with 480000 becomes 692x692 (478864 pixels).
			Size newSize = scalePixelByWidth(img.PixelWidth, img.PixelHeight, maxPixel);
			// The image is decoded a second time only when the width changes; because only
			// DecodePixelWidth is set, the decoder scales the height in proportion.
			if (img.PixelWidth != newSize.Width)
			{
				img = new BitmapImage();
				img.BeginInit();
				img.DecodePixelWidth = (int)newSize.Width;
				img.UriSource = uri;
				img.EndInit();
			}

			// FileMode.Create overwrites any existing file at outPutFile.
			using (FileStream stream = new FileStream(outPutFile, FileMode.Create))
			{
				JpegBitmapEncoder encoder = new JpegBitmapEncoder();
				encoder.FlipHorizontal = false;
				encoder.FlipVertical = false;
				// Quality runs from 1 to 100; 80 trades some detail for a smaller file.
				encoder.QualityLevel = 80;
				encoder.Rotation = Rotation.Rotate0;
				encoder.Frames.Add(BitmapFrame.Create(img));
				encoder.Save(stream);
			}
			// The Uri constructor throws for a relative outPutFile, so callers need an absolute
			// path.
			return new Uri(outPutFile);
		}

		static Size scalePixelByWidth(double width, double height, int maxPixel)
		{
			double ratio = height / width;
			// Each pass removes one pixel of width, so the loop runs once for every column
			// trimmed; height stays fractional and only the width is used later.
			while (width * height > maxPixel)
			{
				width -= 1;
				height = width * ratio;
			}
			return new Size(width, height);
		}
	}
}
