// Stand-in for the SMTP server that the email sender and the notifier send through (a mail
// provider's server cannot be had here). Built on the SmtpServer package: it listens on
// 127.0.0.1, offers STARTTLS with the localhost certificate that make-certificate.sh makes and
// trusts, accepts any login, and writes each message it receives, as sent, to a .eml file.
//   dotnet SmtpStub.dll <port> <mail folder> <certificate.pfx>
using System;
using System.Buffers;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Mail;
using SmtpServer.Protocol;
using SmtpServer.Storage;

class Program
{
    static async Task Main(string[] args)
    {
        int port = int.Parse(args[0]);
        string folder = Directory.CreateDirectory(args[1]).FullName;
        var certificate = X509CertificateLoader.LoadPkcs12FromFile(args[2], null);

        var options = new SmtpServerOptionsBuilder()
            .ServerName("localhost")
            .Endpoint(endpoint => endpoint
                .Endpoint(new IPEndPoint(IPAddress.Loopback, port))
                .Certificate(certificate)
                .SupportedSslProtocols(SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12 | SslProtocols.Tls13)
                .AllowUnsecureAuthentication(false))
            .Build();
        var services = new SmtpServer.ComponentModel.ServiceProvider();
        services.Add(new FolderMessageStore(folder));
        services.Add(new AnyUserAuthenticator());

        Console.WriteLine("SMTP stand-in listening on 127.0.0.1:{0}, messages in {1}", port, folder);
        await new SmtpServer.SmtpServer(options, services).StartAsync(CancellationToken.None);
    }
}

class FolderMessageStore : MessageStore
{
    readonly string folder;

    public FolderMessageStore(string folder)
    {
        this.folder = folder;
    }

    public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction,
        ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
    {
        string file = Path.Combine(folder, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "-" + Guid.NewGuid().ToString("N") + ".eml");
        await File.WriteAllBytesAsync(file, buffer.ToArray(), cancellationToken);
        Console.WriteLine("Message from {0} to {1} saved as {2}", transaction.From.AsAddress(),
            string.Join(", ", transaction.To.Select(to => to.AsAddress())), file);
        return SmtpResponse.Ok;
    }
}

class AnyUserAuthenticator : UserAuthenticator
{
    public override Task<bool> AuthenticateAsync(ISessionContext context, string user, string password, CancellationToken token)
    {
        Console.WriteLine("Login accepted for {0}", user);
        return Task.FromResult(true);
    }
}
