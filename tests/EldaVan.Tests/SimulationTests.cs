/*
 * Runs the FDTD simulation on the GPU and checks the pressure field it leaves. Each test builds a
 * material model and passes it to Run, which creates the grid, the space, the walls and the
 * calculator in that order, steps it, and copies the pressure back to the host. The tests check
 * that a centred source spreads symmetrically, that no pressure crosses a closed wall, that values
 * stay bounded over a long run, and that Dispose is quiet on an unconstructed space.
 */
using System;
using System.Linq;
using Cudafy;
using Cudafy.Host;
using EldaVan.GPU;
using EldaVan.Material;
using Xunit;

namespace EldaVan.Tests
{
    /// <summary>
    /// The FDTD step as Prepare joins it: grid settings, device, space with the model's walls, and
    /// SimpleCalc.
    /// </summary>
    public class SimulationTests
    {
        /// <summary>
        /// Device 0 of the configured Cudafy target. xUnit creates a new class instance for each
        /// test, so each test opens its own handle.
        /// </summary>
        private readonly GPGPU _gpu = CudafyHost.GetDevice(CudafyModes.Target, 0);

        private float[,,] Run(MaterialModel model, Source source, int steps)
        {
            var extent = model.Extent;
            var gridSetup = new GridSettings();
            gridSetup.Setup(8f/extent.GetMax());
            var space = new CSimulationSpace(extent.KindE, _gpu, new[] {source}, new[] {new Microphone(0, 0, 0)}, gridSetup);
            // The walls go into the space before the calculator is built over it.
            space.SetMaterialFrom(model);
            var calc = new SimpleCalc(space, _gpu);
            for (var i = 0; i < steps; i++)
            {
                calc.Execute();
            }
            var pressure = new float[extent.X, extent.Y, extent.Z];
            // Reads the pressure after the last step into a host array shaped like the model's
            // extent.
            _gpu.CopyFromDevice(space.TheSoundField.DevP, pressure);
            return pressure;
        }

        private static MaterialModel OpenCube(int side)
        {
            var model = new MaterialModel();
            model.FromExtentOpenSpace(new Extent(side, side, side));
            return model;
        }

        [Fact]
        public void CentredSourceSpreadsTheSameWayAlongEveryAxis()
        {
            var p = Run(OpenCube(15), new Source(7, 7, 7, 100, 1f), 12);

            // Tolerance is relative to the loudest cell, so the check does not depend on the
            // source strength.
            var scale = p.Cast<float>().Max(Math.Abs);
            // Guards against an all-zero field, which would satisfy every equality below.
            Assert.NotEqual(0f, p[10, 7, 7]);
            for (var d = 1; d <= 7; d++)
            {
                // At distance d, the +x cell is compared with the other five axis directions, so d
                // = 7 reaches the faces at 0 and 14.
                foreach (var other in new[] {p[7 - d, 7, 7], p[7, 7 + d, 7], p[7, 7 - d, 7], p[7, 7, 7 + d], p[7, 7, 7 - d]})
                {
                    Assert.Equal(p[7 + d, 7, 7], other, scale*1e-5f);
                }
            }
        }

        [Fact]
        public void ClosedWallKeepsItsFarSideSilent()
        {
            var model = new MaterialModel();
            model.LoadAndProcess(FormDriver.Example("room.xml"));

            // The wall stands at x = 8 of 12; the source sits at the centre, as Prepare puts it.
            var p = Run(model, new Source(6, 4, 3, 100, 1f), 80);

            for (var x = 0; x < 12; x++)
            {
                // Loudest absolute pressure over the whole y-z slice at this x.
                var loudest = Enumerable.Range(0, 8).SelectMany(y => Enumerable.Range(0, 6).Select(z => Math.Abs(p[x, y, z]))).Max();
                if (x < 8)
                {
                    Assert.True(loudest > 0, "x = " + x);
                }
                else
                {
                    Assert.Equal(0f, loudest);
                }
            }
        }

        [Fact]
        public void SpaceThatRefusedItsArgumentsIsFinalizedQuietly()
        {
            // What a constructor that threw on its first argument check leaves to the finalizer,
            // which calls Dispose.
            var refused = (CSimulationSpace) System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(CSimulationSpace));
            // Passes as long as Dispose throws nothing on fields the constructor never set.
            refused.Dispose();
        }

        [Fact]
        public void FieldStaysFiniteOverManySteps()
        {
            var p = Run(OpenCube(16), new Source(8, 8, 8, 100, 1f), 1000);

            // NaN also fails, since Math.Abs(NaN) < 1000 is false.
            Assert.All(p.Cast<float>(), value => Assert.True(Math.Abs(value) < 1000f, value.ToString()));
        }
    }
}
