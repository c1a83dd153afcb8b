namespace DorteTor.Model
{
    /// <summary>
    /// The master cup state kept between scenes; BF_DataManager creates it with the other models.
    /// </summary>
    public class MasterCupData
    {
    }
}
