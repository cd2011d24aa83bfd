
/// <summary>
/// Names the device commands and statuses; a command runs through a serial writer, a reader and a
/// byte buffer, and returns a status.
/// </summary>
public enum E_Command
{
    EC_READ_STATUS,
    EC_READ_DATA,
    EC_CONFIG_CHANNELS,
}

public enum E_Status
{
    ES_NO_DATA,
    ES_DATA_READY,
    ES_DATA_READED,
    ES_CONFIG_OK,
    ES_ERROR,
}

public interface ICommand
{
    E_Status run(ISerialWriter writer, ISerialReader reader, byte[] arData);
    string getErrorMessage();
}
