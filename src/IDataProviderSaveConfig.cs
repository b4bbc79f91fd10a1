/// <summary>
/// A data provider that saves itself as JSON under ConfigKey.
/// </summary>
public interface IDataProviderSaveConfig
{
    string ConfigKey { get; }
    void WriteToJson();
    bool ReadFromJson();
}
