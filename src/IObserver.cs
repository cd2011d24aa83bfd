/*
 * Callback receiving the notifying subject and an optional argument.
 */
using System;
using Spectr3NotebookTape;

public interface IObserver
{
    void update(IObservable o, Object arg);
}
