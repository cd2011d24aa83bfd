/*
 * Keeps one shared instance of each of eight graph painters in a fixed array, hands them all to a
 * GraphPanesHandler in initialize, and gives callers a painter by its integer ID through
 * getPainter.
 */
namespace Spectr3NotebookTape.GraphPainters
{
    public class GraphPainterFactory
    {
        /// <summary>
        /// Each ID is the position of its painter in m_sarrPainters, so changing the array's order
        /// or adding a painter means renumbering these constants to match.
        /// </summary>
        public static int SIGNAL_PAINTER_ID = 0;
        public static int SPECTR_PAINTER_ID = 1;
        public static int FINAL_SIGNAL_PAINTER_ID = 2;
        public static int FINAL_SPECTR_PAINTER_ID = 3;

        public static int THREE_SIGNAL_PAINTER_ID = 4;
        public static int THREE_SPECTR_PAINTER_ID = 5;
        public static int THREE_FINAL_SIGNAL_PAINTER_ID = 6;
        public static int THREE_FINAL_SPECTR_PAINTER_ID = 7;

        /// <summary>
        /// The painters are created once when the class is first used, so every caller of
        /// getPainter and the handler share the same instances.
        /// </summary>
        private static IGraphPainter[] m_sarrPainters = new IGraphPainter[]
                                                          {
                                                              new PainterImpl.SignalPainter(),
                                                              new PainterImpl.SpectrPainter(),
                                                              new PainterImpl.FinalSignalPainter(),
                                                              new PainterImpl.FinalSpectrPainter(),
                                                              new PainterImpl.ThreeSignalPainter(),
                                                              new PainterImpl.ThreeSpectrPainter(),
                                                              new PainterImpl.ThreeFinalSignalPainter(),
                                                              new PainterImpl.ThreeFinalSpectrPainter()
                                                          };

        public static void initialize(GraphPanesHandler gph)
        {
            foreach (IGraphPainter painter in m_sarrPainters)
            {
                gph.addGraphPainter(painter);
            }
        }

        /// <summary>
        /// Any ID outside 0 to 7, including a negative one, returns null rather than throwing, so
        /// callers must check the result.
        /// </summary>
        public static IGraphPainter getPainter(int iId)
        {
            if (iId >= 0 && iId < m_sarrPainters.Length)
            {
                return m_sarrPainters[iId];
            }

            return null;
        }
    }
}
