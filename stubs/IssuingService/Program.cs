// Stand-in for the certificate issuing service that IssueCertApp posts to: a small working
// replacement on 127.0.0.1. It takes the JSON that ServerIf builds, checks the user against
// users.txt, issues certificates with CertUtil and the test CA (src/testdata), and answers as
// JsonProc reads it. Start: dotnet IssuingService.dll --urls http://127.0.0.1:8080
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using CertUtilLib;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Org.BouncyCastle.X509;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

string dir = AppContext.BaseDirectory;
var caKey = CertUtil.ReadPrivateKeyFromFile(Path.Combine(dir, "testdata", "ca.key"));
string caDN = new X509CertificateParser().ReadCertificate(File.ReadAllBytes(Path.Combine(dir, "testdata", "ca.crt"))).SubjectDN.ToString();

var users = new Dictionary<string, User>();
foreach (string line in File.ReadAllLines(Path.Combine(dir, "users.txt")))
{
    string[] item = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (item.Length == 2 && !line.StartsWith('#'))
    {
        users[item[0]] = new User { Password = item[1] };
    }
}

// Any path prefix: the operation comes from the body.
app.MapPost("/{**path}", async (HttpRequest request) =>
{
    string ope, userName, password, publicKey;
    try
    {
        using JsonDocument body = await JsonDocument.ParseAsync(request.Body);
        ope = body.RootElement.GetProperty("ope").GetString();
        userName = body.RootElement.GetProperty("userName").GetString();
        password = body.RootElement.GetProperty("password").GetString();
        publicKey = body.RootElement.TryGetProperty("KCSOSD_PUBLICKEY", out var key) ? key.GetString() : "";
    }
    catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
    {
        return Results.BadRequest();
    }
    if (ope != "request" && ope != "revoke")
    {
        return Results.BadRequest();
    }

    string result, cert = "";
    lock (users)
    {
        if (!users.TryGetValue(userName, out User user))
        {
            result = "E102";
        }
        else if (user.WrongPasswords >= 4)
        {
            result = "E101";
        }
        else if (password != user.Password)
        {
            // The fourth wrong password in a row makes the password invalid.
            result = ++user.WrongPasswords >= 4 ? "E101" : "E102";
        }
        else
        {
            user.WrongPasswords = 0;
            if (ope == "request")
            {
                if (user.HasCert && !user.Revoked)
                {
                    result = "E102";
                }
                else
                {
                    try
                    {
                        cert = CertUtil.CreateP7b(CertUtil.IssueCert(caKey, publicKey, caDN,
                            "C=JP,O=Sample Org for test use only,OU=Sample Service Desk,CN=" + userName));
                        user.HasCert = true;
                        user.Revoked = false;
                        result = "S000";
                    }
                    catch (Exception)
                    {
                        // Not a valid PKCS#10 request.
                        result = "E201";
                    }
                }
            }
            else if (!user.HasCert)
            {
                result = "E202";
            }
            else if (user.Revoked)
            {
                result = "E203";
            }
            else
            {
                user.Revoked = true;
                result = "S000";
            }
        }
    }
    Console.WriteLine($"{ope} {userName} {result}");

    await Task.Delay(1000);
    // Written by hand: JsonProc takes no JSON escapes, and a serializer writes + as \u002B.
    string reply = ope == "request"
        ? $"{{ \"result\" : \"{result}\" , \"CERT\" : \"{cert}\" }}"
        : $"{{ \"result\" : \"{result}\" }}";
    return Results.Text(reply, "application/json");
});

app.Run();

/// <summary>A user's state, kept in memory.</summary>
class User
{
    public string Password;
    public int WrongPasswords;
    public bool HasCert;
    public bool Revoked;
}
