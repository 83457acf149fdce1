/*
 * Chooses one greedy seam step by comparing a reference colour against three candidates:
 * below-left, straight below and below-right. The comparison uses squared RGB distance, and alpha
 * matters only as a test for full opacity. The method returns the step (-1, 0 or 1) and hands back
 * both the distance and the chosen pixel.
 */
using System;
using PaintDotNet;

namespace SeamCarvingEffect
{
  public static class myUtils
  {
    public static int FindNearestColor(ColorBgra color, ColorBgra color1, ColorBgra color2, ColorBgra color3, out int ColorDistance, out ColorBgra newColor)
    {
      int diff1 = color.R - color2.R;
      int diff2 = color.G - color2.G;
      int diff3 = color.B - color2.B;
      int dist = (diff1 * diff1) + (diff2 * diff2) + (diff3 * diff3);
      // A non-opaque centre scores Int32.MaxValue, so any opaque neighbour beats it. Because only
      // a strictly smaller distance replaces the current choice, ties keep the centre, then the
      // left. Example: reference (100,100,100), centre (110,100,100) scores 100; left
      // (100,100,100) scores 0, so -1 is returned.
      if (color2.A != 255) dist = Int32.MaxValue;
      
      // We compare 3 distances. We already got the first one - color2 (straight down)
      int retVal = 0;
      newColor = color2;
      if (color1.A == 255)
      {
        int diff1a = color.R - color1.R;
        int diff2a = color.G - color1.G;
        int diff3a = color.B - color1.B;
        int dista = (diff1a * diff1a) + (diff2a * diff2a) + (diff3a * diff3a);
        if (dista < dist)
        {
          dist = dista;
          retVal = -1;
          newColor = color1;
        }
      }
      if (color3.A == 255)
      {
        int diff1b = color.R - color3.R;
        int diff2b = color.G - color3.G;
        int diff3b = color.B - color3.B;
        int distb = (diff1b * diff1b) + (diff2b * diff2b) + (diff3b * diff3b);
        if (distb < dist)
        {
          dist = distb;
          retVal = 1;
          newColor = color3;
        }
      }

      ColorDistance = dist;
      return retVal;
    }
  }
}
