// Stand-in for the cloud text-to-speech API (Product "tts", Action "TextToVoice") that the game's
// VoiceService calls: a cloud service that can't be had here. It answers in the reply's shape with
// a silent WAV as long as the text would take to say (a quarter second a character).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

public static class TencentCloudApi
{
    public static string Call(Dictionary<string, object> parameters)
    {
        JsonData request = JsonMapper.ToObject(parameters["JsonData"].ToString());
        string text = request["Text"].ToString();
        JsonData response = new JsonData();
        response["Audio"] = Convert.ToBase64String(SilentWav(text.Length * 0.25f));
        response["SessionId"] = request["SessionId"].ToString();
        response["RequestId"] = Guid.NewGuid().ToString();
        JsonData body = new JsonData();
        body["Response"] = response;
        JsonData reply = new JsonData();
        reply["body"] = body;
        return reply.ToJson();
    }

    static byte[] SilentWav(float seconds)
    {
        const int rate = 8000;
        int samples = (int)(rate * seconds);
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples); w.Write(Encoding.ASCII.GetBytes("WAVE"));
        w.Write(Encoding.ASCII.GetBytes("fmt ")); w.Write(16); w.Write((short)1); w.Write((short)1);
        w.Write(rate); w.Write(rate); w.Write((short)1); w.Write((short)8);
        w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples);
        for (int i = 0; i < samples; i++) w.Write((byte)128);
        w.Flush();
        return ms.ToArray();
    }
}
