/*
 * Looks up a local IP address of the requested family by walking the unicast addresses of every
 * network interface and returning the last match as a string.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using DG.Tweening;

public class IPManager
{
    public static string NetIp = "";

    /// <summary>
    /// Returns an empty string when no address of the family is found, and null only when IPv6 is
    /// asked for on a system without IPv6 support.
    /// </summary>
    public static string GetIP(ADDRESSFAM Addfam)
    {
        //Return null if ADDRESSFAM is Ipv6 but Os does not support it
        if (Addfam == ADDRESSFAM.IPv6 && !Socket.OSSupportsIPv6)
        {
            return null;
        }

        string output = "";

        foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
        {
            foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
            {
                if(Addfam == ADDRESSFAM.IPv4)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        // This is overwritten on each match, so with several interfaces or
                        // addresses the last one enumerated is returned.
                        output = ip.Address + "";
                        Debuger.Log("啊"+output);
                    }
                }
                else if(Addfam == ADDRESSFAM.IPv6)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        output = ip.Address + "";
                    }
                }
            }
        }
        return output;
    }
}
