/*
 * Uploads a support package file to the configured support server as a multipart POST, using the
 * HTTP client supplied by the account service. If the account service is available but nobody is
 * signed in, it asks the user to log in first. If there is still no account afterwards, the method
 * returns without uploading or raising an error. A non-success HTTP status is thrown as an
 * exception.
 */
namespace Brireren.Services
{
    using System.IO;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;
    using Catel;
    using Newtonsoft.Json;

    public class SupportPackageUploadService : ISupportPackageUploadService
    {
        #region Fields
        private readonly IAccountService _accountService;
        private readonly ApplicationInfo _applicationInfo;
        #endregion

        #region Constructors
        public SupportPackageUploadService(ApplicationInfo applicationInfo, IAccountService accountService)
        {
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => accountService);

            _applicationInfo = applicationInfo;
            _accountService = accountService;
        }
        #endregion

        #region Methods
        public async Task UploadAsync(string filePath)
        {
            Argument.IsNotNullOrWhitespace(() => filePath);

            // Login is requested only when the account service is available and nobody is signed
            // in.
            if (_accountService.IsAvailable && _accountService.Account is null)
            {
                await _accountService.LoginAsync();
            }

            // Also covers a login that was cancelled or failed, which ends the upload quietly.
            if (_accountService.Account is not null)
            {
                var httpClient = await _accountService.GetHttpClientAsync();
                var content = new MultipartFormDataContent();

                // Reads the whole file into memory at once, so the package size is limited by
                // available memory.
                var fileContent = new ByteArrayContent(File.ReadAllBytes(filePath));
                fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse("multipart/form-data");
                content.Add(fileContent, "supportPackageFile", Path.GetFileName(filePath));

                // The application's general info is serialized to JSON and sent as a second form
                // part beside the file.
                var generalInfo = new StringContent(JsonConvert.SerializeObject(_applicationInfo.General), Encoding.UTF8, "application/json");
                content.Add(generalInfo, "generalInfo");

                // TrimEnd drops a trailing slash from the configured server, so the joined path
                // has exactly one separator.
                var result = await httpClient.PostAsync($"{_applicationInfo.AutomaticSupport.SupportServer.TrimEnd('/')}/api/v1.0/supportpackage/upload", content);
                // Throws HttpRequestException for any non-2xx response, so the caller can report
                // the failure.
                result.EnsureSuccessStatusCode();
            }
        }
        #endregion
    }
}
