/*
 * Turns a rectangle of a surface into three signals for red, green and blue, each channel scaled
 * from 0..255 to 0..1 and taken row by row, left to right.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using CodeArtEng.DspToolbox;
using PaintDotNet;

namespace PolyGlitch.DSP
{
    public static class SurfaceTranslator
    {
        /// <summary>
        /// Uses one sample per pixel.
        /// </summary>
        public static List<DiscreteTimeSignal> SignalsFromRGB(Surface surface, Rectangle rect, int sampleRate)
        {
            return SurfaceTranslator.SignalsFromRGB(surface, rect, sampleRate, 1);
        }

        public static List<DiscreteTimeSignal> SignalsFromRGB(Surface surface, Rectangle rect, int sampleRate, int samplesPerPixel)
        {
            if (surface == null) throw new ArgumentNullException("surface");

            List<DiscreteTimeSignal> outputSignals = new List<DiscreteTimeSignal> { new DiscreteTimeSignal(sampleRate), new DiscreteTimeSignal(sampleRate), new DiscreteTimeSignal(sampleRate) };

            for (int y = rect.Top; y < rect.Bottom; ++y)
            {
                for (int x = rect.Left; x < rect.Right; ++x)
                {
                    // Each pixel is repeated samplesPerPixel times: with 2, a 4x2 rectangle gives
                    // 16 samples per signal; zero or less gives none.
                    for (int s = 0; s < samplesPerPixel; ++s)
                    {
                        outputSignals[0].Add(surface[x, y].R / 255.0);
                        outputSignals[1].Add(surface[x, y].G / 255.0);
                        outputSignals[2].Add(surface[x, y].B / 255.0);
                    }
                }
            }

            return outputSignals;
        }
    }
}
