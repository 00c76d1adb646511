/*
 * In the web player, this runs browser JavaScript that alerts and redirects to DefaultHost when
 * the page domain matches none of AllowedHosts. An empty AllowedHosts list, or any other platform,
 * skips the check.
 */
using UnityEngine;

public class WebplayerProtection : MonoBehaviourExtended
{
    public string DefaultHost;

    public string[] AllowedHosts;

    public float Delay = 3.0f;

    private void Start()
    {
        if (Application.isWebPlayer)
        {
            if (AllowedHosts.Length > 0)
            {
                string requirement = string.Empty;

                foreach (string host in AllowedHosts)
                {
                    if (requirement != string.Empty)
                    {
                        requirement += " && ";
                    }

                    // Escapes the dots and allows any subdomains, so host a.b builds
                    // !document.domain.match(/^([a-zA-Z0-9\-]+\.)*a\.b$/). The checks are joined
                    // with &&, so a match on any one host passes.
                    requirement += "!document.domain.match(/^([a-zA-Z0-9\\-]+\\.)*" + host.Replace(".", "\\.") + "$/)";
                }

                Application.ExternalEval("if (" + requirement + ") { alert('No deep linking, please!'); document.location='http://" + DefaultHost + "'; }");
            }
        }
    }
}
