/*
 * Contract that CachingService implements; its static members are outside this contract.
 */
using LorraVik.Core.Models;

namespace LorraVik.Core.Services
{
    public interface ICachingService
	{
        bool SignedIn { get; set; }
	    SignUpRequest SignUpRequest {get; set;}
	    UserProfile UserProfile {get; set;}

	    void Save<T>(T data, string key = null);

	    T Retrieve<T>(string key = null);
    }
}
