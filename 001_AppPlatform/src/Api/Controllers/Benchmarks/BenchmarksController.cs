/*
 * Posts a benchmark creation request to the unified benchmarks endpoint through the base
 * controller's SendAsync and returns the wrapped response model.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Benchmarks.Create;

namespace App.Platform.Api.Controllers.Benchmarks
{
	public class BenchmarksController : Controller
	{
		public async Task<DataResponseModel<Response>> CreateAsync(Request request)
		{
			var path = "/api/unified/benchmarks.json";

			return await SendAsync<Request, Response>(path, HttpMethod.Post, request);
		}
	}
}
