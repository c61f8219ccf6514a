/*
 * Triangulates polygon sets, polygons, constrained point sets and point sets. Each input gets a
 * new context from CreateContext, which is prepared with that input and then passed to the
 * algorithm dispatcher. A polygon set is split into its polygons, and each one gets its own
 * context. Both switches route every algorithm value, including unlisted ones, to DTSweepContext
 * and DTSweep.
 */
namespace Poly2Tri
{
    public static class P2T
    {
        /// <summary>
        /// Algorithm used by the overloads that take no algorithm argument.
        /// </summary>
        private static TriangulationAlgorithm _defaultAlgorithm = TriangulationAlgorithm.DTSweep;

        public static void Triangulate(PolygonSet ps)
        {
            foreach (Polygon poly in ps.Polygons)
            {
                Triangulate(poly);
            }
        }

        public static void Triangulate(Polygon p)
        {
            Triangulate(_defaultAlgorithm, p);
        }

        public static void Triangulate(ConstrainedPointSet cps)
        {
            Triangulate(_defaultAlgorithm, cps);
        }

        public static void Triangulate(PointSet ps)
        {
            Triangulate(_defaultAlgorithm, ps);
        }

        /// <summary>
        /// Factory method for creating new triangulation contexts.
        /// Example of usage for polygons:
        /// TriangulationContext tcx = P2T.CreateContext(TriangulationAlgorithm.DTSweep);
        /// tcx.PrepareTriangulation( poly1 );
        /// P2T.Triangulate( tcx );
        /// // poly has now a triangle mesh
        /// </summary>
        /// <param name="algorithm"></param>
        /// <returns></returns>
        public static TriangulationContext CreateContext(TriangulationAlgorithm algorithm)
        {
            switch (algorithm)
            {
                // The default label shares the DTSweep case, so any enum value yields a
                // DTSweepContext.
                default:
                case TriangulationAlgorithm.DTSweep:
                    return new DTSweepContext();
            }
        }

        public static void Triangulate(TriangulationAlgorithm algorithm, Triangulatable t)
        {
            // A fresh context is made on every call, so no triangulation state carries over from
            // one input to the next.
            TriangulationContext tcx = CreateContext(algorithm);
            tcx.PrepareTriangulation(t);
            Triangulate(tcx);
        }

        public static void Triangulate(TriangulationContext tcx)
        {
            switch (tcx.Algorithm)
            {
                default:
                case TriangulationAlgorithm.DTSweep:
                    // This cast holds for contexts made by CreateContext, since it returns a
                    // DTSweepContext for every algorithm value.
                    DTSweep.Triangulate((DTSweepContext) tcx);
                    break;
            }
        }

        public static void Warmup()
        {
        }
    }
}
