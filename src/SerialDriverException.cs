using System;

/// <summary>
/// Исключение, для референса драйвера порта.
/// </summary>
public class SerialDriverException : Exception
{
    /// <summary>
    /// When set, m_message replaces base.Message; the wrapping constructor leaves it null so the
    /// wrapped message shows.
    /// </summary>
    private String m_message;
    private Exception m_exception;
    private bool m_bInitDriver;

    public SerialDriverException()
    { }

    /// <summary>
    /// Для задания не предусмотренных сообщений
    /// </summary>
    /// <param name="message">Сообщение об ошибке</param>
    public SerialDriverException(String message)
    {
        // The message is not passed to base, so only the Message override returns it;
        // InnerException stays null.
        m_message = message;
    }

    /// <summary>
    /// Для задания не предусмотренных сообщений
    /// </summary>
    /// <param name="message">Сообщение об ошибке</param>
    /// <param name="bInintDriver">Если порт инициализирован, то false, иначе true</param>
    public SerialDriverException(String message, bool bInintDriver)
    {
        m_message = message;
        // True means the driver is not initialized. Only this constructor sets the flag; the
        // others leave it false.
        m_bInitDriver = bInintDriver;
    }

    /// <summary>
    /// Узнать инициализирован ли драйвер (т.к. драйвер может быть неинициализирован, а порт инициализирован,
    /// или порт частично инициализирован, а драйвер нет)
    /// </summary>
    /// <returns>Если драйвер инициализрован, то false, иначе true</returns>
    public bool isInitDriverException()
    {
        return m_bInitDriver;
    }

    /// <summary>
    /// Для задания стандартных сообщений об ошибке
    /// </summary>
    /// <param name="wrapped"></param>
    public SerialDriverException(Exception wrapped) : base(wrapped.Message, wrapped)
    {
        // wrapped must not be null: wrapped.Message is evaluated for the base call and throws
        // NullReferenceException.
        m_exception = wrapped;
    }

    public override String Message
    {
        get { return m_message ?? base.Message; }
    }
}
