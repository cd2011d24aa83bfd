/*
 * Supplies enumerators over two data channels, the sample rate and the mode-work handler.
 */
using System.Collections.Generic;
using Spectr3NotebookTape;

public interface IDataHelper
{
    System.Collections.IEnumerator getChannel1Data();
    System.Collections.IEnumerator getChannel2Data();
    double getSampleRate();
    ModeWorkHandler getModeWorkHandler();
}
