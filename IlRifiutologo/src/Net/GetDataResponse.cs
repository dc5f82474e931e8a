/*
 * Pairs user data with lookups, the two values DataManager stores under separate keys.
 */
namespace IlRifiutologo.Net 
{ 
    public class GetDataResponse 
    { 
        public UserData Data { get; set; }
        public Lookups Lookups { get; set; }
    } 
}
