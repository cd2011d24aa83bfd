/*
 * Observer subject: registers and removes observers and notifies them, with or without an
 * argument.
 */
using System;
using Spectr3NotebookTape;

public interface IObservable
{
    void addObserver(IObserver o);
    void notifyObservers();
    void notifyObservers(Object arg);
    void deleteObserver(IObserver o);
}
