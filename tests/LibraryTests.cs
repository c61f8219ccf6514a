/*
 * Runs the Poly2Tri triangulator and the ComplexF operators on small hand-built inputs and checks
 * their outputs. Shape types come through the Lib alias of the aliased assembly, while Triangulate
 * is called through Poly2Tri.P2T. Triangle counts are checked for a plain polygon, a polygon with
 * a hole, a polygon set, a point set and a constrained point set.
 */
extern alias P2TLib;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Lib = P2TLib::Poly2Tri;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LibraryTests
{
    [Fact]
    public void ComplexArithmetic()
    {
        var a = new ComplexF(1, 2);
        var b = new ComplexF(3, 4);
        Assert.Equal(new ComplexF(4, 6), a + b);
        Assert.Equal(new ComplexF(-2, -2), a - b);
        Assert.Equal(new ComplexF(2, 4), a * 2f);
        // This is the full complex product: (1+2i)(3+4i) = 3 + 4i + 6i + 8i², and i² = -1, which
        // gives -5 + 10i.
        Assert.Equal(new ComplexF(-5, 10), a * b);
        Assert.Equal(new ComplexF(0.5f, 1), a / 2f);
        Assert.Throws<DivideByZeroException>(() => a / 0f);
    }

    static Lib.Polygon Square(double x, double y, double size) => new Lib.Polygon(
        new Lib.PolygonPoint(x, y), new Lib.PolygonPoint(x + size, y),
        new Lib.PolygonPoint(x + size, y + size), new Lib.PolygonPoint(x, y + size));

    [Fact]
    public void PolygonsAreTriangulated()
    {
        var square = Square(0, 0, 10);
        Poly2Tri.P2T.Triangulate(square);
        Assert.Equal(2, square.Triangles.Count);

        var framed = Square(0, 0, 10);
        framed.AddHole(Square(4, 4, 2));
        Poly2Tri.P2T.Triangulate(framed);
        // The framed square has 8 vertices and 4 trapezoid bands between the outer and inner
        // squares, with two triangles per band.
        Assert.Equal(8, framed.Triangles.Count);

        var set = new Lib.PolygonSet(Square(0, 0, 1));
        set.Add(Square(5, 5, 1));
        Poly2Tri.P2T.Triangulate(set);
        Assert.All(set.Polygons, p => Assert.Equal(2, p.Triangles.Count));
    }

    [Fact]
    public void PointSetsAreTriangulated()
    {
        List<Lib.TriangulationPoint> Points() => new List<Lib.TriangulationPoint> {
            new Lib.TriangulationPoint(0, 0), new Lib.TriangulationPoint(10, 0),
            new Lib.TriangulationPoint(10, 10), new Lib.TriangulationPoint(0, 10), new Lib.TriangulationPoint(2, 7) };
        var points = new Lib.PointSet(Points());
        Poly2Tri.P2T.Triangulate(points);
        // Five points with four on the hull give 2·5 − 4 − 2 = 4 triangles.
        Assert.Equal(4, points.Triangles.Count);

        // Indices 0 and 2 are the corners (0,0) and (10,10) in Points(). The same points and hull
        // still give 4 triangles.
        var constrained = new Lib.ConstrainedPointSet(Points(), new[] { 0, 2 });
        Poly2Tri.P2T.Triangulate(constrained);
        Assert.Equal(4, constrained.Triangles.Count);
    }
}
