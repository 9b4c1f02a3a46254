// Stand-in for the PELDEBEX server (cannot be had): licensed client features.
namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// Client features that need a licence.
    /// </summary>
    public enum ClientFeatureType
    {
        SendMai,
        InformationAndLegalKnowledgeQuery,
        BusinessPanel
    }
}
