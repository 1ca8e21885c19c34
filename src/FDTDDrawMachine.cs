/*
 * Renders one 2D slice of the 3D pressure and velocity fields as a colour image. The constructor
 * records the slice width and height from the display settings, re-derives them whenever those
 * settings raise Changed, and obtains a compiled GPU module for the kernel and struct types.
 * Launch loads that module, allocates a device image, runs FDTDDrawKernel over a grid covering the
 * image, copies the result back and turns it into the Bitmap exposed by the property. In the
 * kernel each thread colours one pixel: pressure sets brightness, in-plane velocity magnitude sets
 * saturation, and SetHSV converts that to red, green and blue.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;

using System.Runtime.CompilerServices;

using System.Drawing;
using System.Drawing.Imaging;

using EldaVan.GPU;

namespace EldaVan {
    class FDTDDrawMachine {
        /// <summary>
        /// Bytes per pixel in both the device image and the bitmap: blue, green, red, alpha.
        /// </summary>
        private const int Four = 4;
        private readonly CudafyModule _thisModule;
        private readonly GPGPU _gpu;

        private readonly CSimulationSpace _simulationSpace;
        private readonly DisplaySettings _displaySettings;

        /// <summary>
        /// Allocated at the start of each Launch and freed at its end, so it refers to live device
        /// memory only during that call.
        /// </summary>
        private byte[,,] _devDestinationImage;

        /// <summary>
        /// Types handed to SuperCudafier for translation; this class is listed so its [Cudafy]
        /// kernel and helper methods end up in the compiled module.
        /// </summary>
        static readonly Type[] Types = { typeof(MicrophoneStruct), typeof(Source), typeof(GridSettings), typeof(KindExtent), typeof(FDTDDrawMachine) };

        /// <summary>
        /// Image size in pixels for the current slice orientation; the kernel and the host copy
        /// index the image as [x, y, channel], with x running across _imageW.
        /// </summary>
        private int _imageW;
        private int _iHeight;

        private Bitmap _bmp;

        /// <summary>
        /// Subscribes before computing the sizes so later setting changes keep them current, and
        /// the direct call fills them for the settings as they are now. The module cache file is
        /// named after this constructor, so every instance reuses the same file.
        /// </summary>
        public FDTDDrawMachine(CSimulationSpace simulationSpace, DisplaySettings displaySettings, GPGPU gpu) {
            _gpu = gpu;
            _simulationSpace = simulationSpace;
            _displaySettings = displaySettings;

            _displaySettings.Changed += DisplaySettingsChanged;

            DisplaySettingsChanged();
            _thisModule = SuperCudafier.Cudafy(Types);
        }

        /// <summary>
        /// Picks the two simulation axes that span the displayed plane: an X slice shows Y across
        /// and Z down, a Y slice Z by X, a Z slice X by Y. An unrecognised dimension gives a 0 by 0
        /// image.
        /// </summary>
        void DisplaySettingsChanged() {
            switch (_displaySettings.SliceDimension) {
                case SliceDimension.X:
                    _imageW = _simulationSpace.KindE.Y;
                    _iHeight = _simulationSpace.KindE.Z;
                    break;
                case SliceDimension.Y:
                    _imageW = _simulationSpace.KindE.Z;
                    _iHeight = _simulationSpace.KindE.X;
                    break;
                case SliceDimension.Z:
                    _imageW = _simulationSpace.KindE.X;
                    _iHeight = _simulationSpace.KindE.Y;
                    break;
                default:
                    _imageW = 0;
                    _iHeight = 0;
                    break;
            }
        }

        /// <summary>
        /// Returns without drawing when no module was obtained. Each call loads the module,
        /// allocates and frees the device image and replaces the bitmap, so sizes from the latest
        /// DisplaySettingsChanged take effect on the next call.
        /// </summary>
        internal void Launch() {
            if (_thisModule == null) {
                return;
            }
            _gpu.LoadModule(_thisModule, true);
            _devDestinationImage = _gpu.Allocate<byte>(_imageW, _iHeight, Four);

            var blockDim = CudaSettings.BlockDim;
            // One thread per pixel in square blocks of blockDim by blockDim; where the grid
            // overshoots the image, the kernel's bounds check leaves the extra threads idle.
            var block = new dim3(Toolbox.RoundUpDiv(_imageW, blockDim), Toolbox.RoundUpDiv(_iHeight, blockDim));
            var thread = new dim3(blockDim, blockDim);

            // These just for convenience..
            DisplaySettings dis = _displaySettings;
            CSimulationSpace sse = _simulationSpace;

            int displaySlice = dis.DisplaySlice;
            int sliceDimension = dis.SliceDimensionInt;

            // Arguments 6 to 12 are passed by name, so those names must match the kernel's
            // parameter names.
            _gpu.Launch(block, thread).FDTDDrawKernel(
                        /* 0 */ sse.TheSoundField.DevP,
                        /* 1 */ sse.TheSoundField.DevHorizontalSpeeds,
                        /* 2 */ sse.TheSoundField.DevVerticalSpeeds,
                        /* 3 */ sse.TheSoundField.DevZSpeeds,
                        /* 4 */ _devDestinationImage,
                        /* 5 */ sse.TheWalls.DevMaterialData,
                        /* 6 */ scalePressure: dis.ScalePressure,
                        /* 7 */ scaleBoth: dis.ScaleBoth,
                        /* 8 */ srcs: sse._devTheSources,
                        /* 9 */ mics: sse._devTheMicrophoneStructs,
                        /* 10 */ displaySlice: displaySlice,
                        /* 11 */ sliceDimension: sliceDimension,
                        /* 12 */ imgEx: new KindExtent { X = _imageW, Y = _iHeight, Z = 1 });

            // Copy result from device to host
            var image = new byte[_imageW, _iHeight, Four];
            // Brings the kernel output back into a host array of the same [x, y, channel] shape,
            // which ComputeBitmap then flattens.
            _gpu.CopyFromDevice(_devDestinationImage, image);

            // The previous bitmap is disposed before being replaced, so a reference obtained
            // earlier through Bitmap must not be used after the next Launch.
            if (_bmp != null) _bmp.Dispose();
            _bmp = ComputeBitmap(image, _imageW, _iHeight);

            _gpu.Free(_devDestinationImage);
        }

        /// <summary>
        /// Packs the kernel output row by row into the bitmap, whose bytes are blue, green, red, as
        /// the kernel writes them. With a 32bpp format the stride is width*4, so one Marshal.Copy
        /// fills all rows. Pixel (2,1) in a 10-wide image lands at byte (2+10)*4 = 48.
        /// </summary>
        static Bitmap ComputeBitmap(byte[,,] fromImage, int width, int height) {
            var totalSize = width * height * Four;
            var buffer = new byte[totalSize];
            for (var i = 0; i < width; i++) {
                for (var j = 0; j < height; j++) {
                    var newIndex = i + j * width;
                    buffer[newIndex * Four] = fromImage[i, j, 0];
                    buffer[newIndex * Four + 1] = fromImage[i, j, 1];
                    buffer[newIndex * Four + 2] = fromImage[i, j, 2];
                    buffer[newIndex * Four + 3] = fromImage[i, j, Four - 1];
                }
            }
            // The kernel writes alpha 0xFF for every pixel, so the ARGB bitmap comes out fully
            // opaque.
            var bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            var bmData = bmp.LockBits(new Rectangle(new Point(0, 0), bmp.Size), ImageLockMode.WriteOnly, bmp.PixelFormat);
            var pNative = bmData.Scan0;
            Marshal.Copy(buffer, 0, pNative, totalSize);
            bmp.UnlockBits(bmData);
            return bmp;
        }

        /// <summary>
        /// Null until the first Launch completes.
        /// </summary>
        public Bitmap Bitmap { get { return _bmp; } }

        /// <summary>
        /// Six-sector HSV to RGB conversion with h, s and v expected in [0,1]. With s of 0 the
        /// result is the grey level v. Otherwise h*6 picks the sector and its fraction drives the
        /// rising or falling channel; for h 0.5, s 1, v 1 the sector is 3 with fraction 0, giving r
        /// 0, g 1, b 1.
        /// </summary>
        [Cudafy]
        // ReSharper disable once InconsistentNaming
        public static int SetHSV(float h, float s, float v, out byte outR, out byte outG, out byte outB) {
            float r = 0.0f;
            float g = 0.0f;
            float b = 0.0f;

            if (s == 0.0) {
                float p = v;

                b = p;
                g = p;
                r = p;
            } else {
                // A hue of exactly 1 would give sector 6, which no case handles, so it wraps to 0,
                // the same colour.
                if (h == 1.0f) {
                    h = 0.0f;
                }

                float wholePart = GMath.Floor(h * 6f);
                int integerPart = (int)wholePart;

                // Fraction within the sector, e.g. h 0.25 gives h*6 = 1.5, so sector 1 with
                // fraction 0.5.
                float hueper = (h * 6f) - wholePart;

                // x is the lowest channel; y falls and z rises as the fraction goes from 0 to 1.
                float x = v * (1f - s);
                float y = v * (1f - s * hueper);
                float z = v * (1f - s * (1f - hueper));

                switch (integerPart) {
                    case 0:
                        r = v;
                        g = z;
                        b = x;
                        break;

                    case 1:
                        r = y;
                        g = v;
                        b = x;
                        break;

                    case 2:
                        r = x;
                        g = v;
                        b = z;
                        break;

                    case 3:
                        r = x;
                        g = y;
                        b = v;
                        break;

                    case 4:
                        r = z;
                        g = x;
                        b = v;
                        break;

                    case 5:
                        r = v;
                        g = x;
                        b = y;
                        break;
                }
            }

            // Scaling by 256 and clamping maps 1.0 to 255 and, e.g., 0.55 to 140 (140.8
            // truncated).
            var temp = (int)(256f * r);
            if (temp > 255)
                temp = 255;
            outR = (byte)temp;

            temp = (int)(256f * g);
            if (temp > 255)
                temp = 255;
            outG = (byte)temp;

            temp = (int)(256f * b);
            if (temp > 255)
                temp = 255;
            outB = (byte)temp;

            // The return is kinda stupid. Just added it due to "control may reach..."-warning.
            return 0;
        }

        /// <summary>
        /// Clamps v in place to [0,1]; a NaN fails both comparisons and passes through unchanged.
        /// </summary>
        [Cudafy]
        public static int Clip(ref float v) {
            // If something was TOO extravagant. Protect the color values!
            if (v < 0.0) {
                v = 0.0f;
            } else if (v > 1.0) {
                v = 1.0f;
            }

            // The return is kinda stupid. Just added it due to "control may reach..."-warning.
            return 0;
        }

        // NOTE!!!! THIS CALL IS ORIENTED OVER KindErgart INDEXING; ie. XYZ etc.

        [Cudafy]
        public static void FDTDDrawKernel(GThread thread, float[,,] p, float[,,] horiz, float[,,] vert, float[,,] zData, byte[,,] dest, byte[,,] mat, float scalePressure, float scaleBoth, Source[] srcs, MicrophoneStruct[] mics, int displaySlice, int sliceDimension, KindExtent imgEx) {
            // Global pixel coordinates; e.g. thread 3 of block 2 with 16-wide blocks gives x = 35.
            var x = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            var y = thread.threadIdx.y + thread.blockIdx.y * thread.blockDim.y;
            int d = displaySlice;

            if (x < imgEx.X && y < imgEx.Y) {
                int dd;
                int w;
                int h;

                // Maps image (x, y) plus the slice index onto array indices [dd, w, h] along the
                // simulation's X, Y and Z axes. The three cases read planes of extent Y by Z, Z by
                // X and X by Y, the pairs DisplaySettingsChanged chooses for X, Y and Z slices.
                switch (sliceDimension) {
                    // Slice along x
                    case 0:
                        dd = d;
                        w = x;
                        h = y;
                        break;
                    // Slice along y
                    case 1:
                        dd = y;
                        w = d;
                        h = x;
                        break;
                    // Slice along z
                    default:
                        dd = x;
                        w = y;
                        h = d;
                        break;
                }

                if (dd >= 0 && w >= 0) {
                    var s = p[dd, w, h];

                    // xm1 is 0 in the first image column, so the average uses the same cell twice
                    // instead of indexing -1. Each case averages the velocity component along the
                    // image x direction with its neighbour one step back along that direction.
                    byte xm1 = (byte)((x > 0) ? 1 : 0);
                    float vert0;
                    switch (sliceDimension) {
                        // Slice along x
                        case 0:
                            vert0 = (vert[dd, w, h] + vert[dd, w - xm1, h]) / 2.0f;
                            break;
                        // Slice along y
                        case 1:
                            vert0 = (zData[dd, w, h] + zData[dd, w, h - xm1]) / 2.0f;
                            break;
                        // Slice along z
                        default:
                            vert0 = (horiz[dd, w, h] + horiz[dd - xm1, w, h]) / 2.0f;
                            break;
                    }
                    // Same scheme along the image y direction, with ym1 zero in the first image
                    // row.
                    byte ym1 = (byte)((y > 0) ? 1 : 0);
                    float horiz0;
                    switch (sliceDimension) {
                        // Slice along x
                        case 0:
                            horiz0 = (zData[dd, w, h] + zData[dd, w, h - ym1]) / 2.0f;
                            break;
                        // Slice along y
                        case 1:
                            horiz0 = (horiz[dd, w, h] + horiz[dd - ym1, w, h]) / 2.0f;
                            break;
                        // Slice along z
                        default:
                            horiz0 = (vert[dd, w, h] + vert[dd, w - ym1, h]) / 2.0f;
                            break;
                    }
                    // Magnitude of the two in-plane velocity averages times a fixed factor; the
                    // component across the slice is not included.
                    var tempu = 413.00632f * GMath.Sqrt((vert0 * vert0) + (horiz0 * horiz0));

                    // scaleBoth multiplies both pressure and speed, scalePressure only pressure.
                    s *= scalePressure;
                    s *= scaleBoth;
                    tempu *= scaleBoth;

                    var brightness = 0f;
                    var saturation = 0f;
                    var hu = 0f;

                    // After clipping and remapping, saturation lies in [0.4, 1], brightness in
                    // [0.2, 0.9] and hue in about [0.013, 0.06]. For a still cell (pressure and
                    // speed 0): saturation 0 becomes 0.4, brightness 0.5 becomes 0.55, hue 0.055
                    // becomes about 0.037, and SetHSV yields r 140, g 96, b 84.
                    saturation = tempu;
                    brightness = s * 0.5f + 0.5f;
                    Clip(ref saturation);
                    // Cut off edges a bit
                    saturation = saturation * 0.6f + 0.4f;
                    Clip(ref brightness);
                    // Cut off edges a bit
                    brightness = brightness * 0.7f + 0.2f;
                    // Cover the spectrum
                    hu += 0.1f * brightness;
                    Clip(ref hu);
                    // Cover more of the spectrum
                    hu *= 0.6666667f;

                    // Walls are drawn dark
                    if (mat[dd, w, h] != 0) {
                        brightness = 0f;
                        saturation = 1f;
                    }

                    // Convert back to color
                    byte red;
                    byte green;
                    byte blue;
                    SetHSV(hu, saturation, brightness, out red, out green, out blue);

                    // Set destination
                    dest[x, y, 0] = blue;
                    dest[x, y, 1] = green;
                    dest[x, y, 2] = red;
                    dest[x, y, 3] = 0xFF;
                }
            }
        }
    }
}
