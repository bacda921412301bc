// Stand-in for the chain node the BlazarChain back end and the wallet talk to: a JSON-RPC node whose unlocked
// accounts and balances come from the settings (Chain:Accounts) and change by what they send.
using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace BlazarChain.Server
{

    /// <summary>
    /// A payment the node has recorded.
    /// </summary>
    public record ChainTransaction(string Hash, string From, string To, BigInteger Value);

    /// <summary>
    /// The chain node: its accounts, their nonces and the transactions it has recorded.
    /// </summary>
    public class ChainNode
    {

        #region Fields

        private readonly object gate = new();
        private readonly Dictionary<string, BigInteger> balances = new();
        private readonly Dictionary<string, int> nonces = new();
        private readonly Dictionary<string, ChainTransaction> transactions = new();
        private readonly List<string> accounts;
        private readonly BigInteger gasPrice;

        #endregion

        #region Properties

        public int ChainId { get; }

        #endregion

        #region Constructors

        public ChainNode(IConfiguration configuration)
        {
            var chain = configuration.GetSection("Chain");
            ChainId = chain.GetValue<int>("ChainId");
            gasPrice = BigInteger.Parse(chain["GasPrice"] ?? "0");
            accounts = new List<string>();
            foreach (var account in chain.GetSection("Accounts").GetChildren())
            {
                var address = account["Address"]!.ToLowerInvariant();
                accounts.Add(address);
                balances[address] = ToWei(account.GetValue<decimal>("Balance"));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts whole Ether to wei.
        /// </summary>
        public static BigInteger ToWei(decimal ether) => new BigInteger(ether * 1_000_000_000m) * 1_000_000_000;

        /// <summary>
        /// Finds a transaction the node recorded.
        /// </summary>
        public ChainTransaction? FindTransaction(string hash)
        {
            lock (gate)
            {
                return transactions.GetValueOrDefault(hash.ToLowerInvariant());
            }
        }

        /// <summary>
        /// Answers one JSON-RPC request.
        /// </summary>
        public JsonObject Handle(JsonObject request)
        {
            var response = new JsonObject { ["jsonrpc"] = "2.0", ["id"] = request["id"]?.DeepClone() };
            try
            {
                response["result"] = Call(request["method"]!.GetValue<string>(), request["params"] as JsonArray ?? []);
            }
            catch (InvalidOperationException ex)
            {
                response["error"] = new JsonObject { ["code"] = -32000, ["message"] = ex.Message };
            }
            return response;
        }

        private JsonNode? Call(string method, JsonArray parameters)
        {
            lock (gate)
            {
                // Unknown methods get error code -32000 here, not the -32601 that JSON-RPC assigns
                // for a missing method, and methods a real node answers, such as eth_call, are
                // absent.
                return method switch
                {
                    "eth_chainId" => Hex(ChainId),
                    "eth_accounts" or "eth_requestAccounts" => new JsonArray(accounts.Select(c => (JsonNode)c).ToArray()),
                    "eth_getBalance" => Hex(balances.GetValueOrDefault(Address(parameters[0]))),
                    "eth_getTransactionCount" => Hex(nonces.GetValueOrDefault(Address(parameters[0]))),
                    "eth_gasPrice" => Hex(gasPrice),
                    "eth_estimateGas" => Hex(EstimateGas(parameters[0]!.AsObject())),
                    "eth_sendTransaction" => Send(parameters[0]!.AsObject()),
                    _ => throw new InvalidOperationException($"The method {method} does not exist."),
                };
            }
        }

        /// <summary>
        /// The intrinsic gas of a call: 21000, and 16 for each non-zero byte of data, 4 for each zero byte.
        /// </summary>
        private BigInteger EstimateGas(JsonObject transaction)
        {
            if (Number(transaction["value"]) > balances.GetValueOrDefault(Address(transaction["from"])))
            {
                throw new InvalidOperationException("insufficient funds for transfer");
            }
            var data = Convert.FromHexString(((string?)transaction["data"] ?? "0x")[2..]);
            // A real node also runs the call to measure execution gas; this returns only the
            // intrinsic part.
            return 21000 + data.Sum(c => c == 0 ? 4 : 16);
        }

        private string Send(JsonObject transaction)
        {
            var from = Address(transaction["from"]);
            var value = Number(transaction["value"]);
            if (!accounts.Contains(from))
            {
                throw new InvalidOperationException($"The account {from} is not unlocked on this node.");
            }
            if (transaction["chainId"] is { } chainId && Number(chainId) != ChainId)
            {
                throw new InvalidOperationException($"The transaction is for chain {Number(chainId)}, not {ChainId}.");
            }
            if (transaction["nonce"] is { } nonce && Number(nonce) != nonces.GetValueOrDefault(from))
            {
                throw new InvalidOperationException($"The nonce {Number(nonce)} is not the account's next one.");
            }
            if (value > balances[from])
            {
                throw new InvalidOperationException("insufficient funds for transfer");
            }
            var to = Address(transaction["to"]);
            // Unlike a real node, the hash is SHA-256 over the chain id, sender and nonce rather
            // than Keccak-256 of a signed transaction, and the transfer takes effect at once, with
            // no block or receipt.
            var hash = "0x" + Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes($"{ChainId}:{from}:{nonces.GetValueOrDefault(from)}")));
            // Only the value moves; unlike a real node, no gas fee is taken from the sender.
            balances[from] -= value;
            balances[to] = balances.GetValueOrDefault(to) + value;
            nonces[from] = nonces.GetValueOrDefault(from) + 1;
            transactions[hash] = new ChainTransaction(hash, from, to, value);
            return hash;
        }

        private static string Address(JsonNode? node) => ((string?)node ?? "").ToLowerInvariant();

        private static BigInteger Number(JsonNode? node)
            => node is null ? 0 : BigInteger.Parse("0" + ((string)node!)[2..], NumberStyles.AllowHexSpecifier);

        private static string Hex(BigInteger value) => "0x" + (value.IsZero ? "0" : value.ToString("x").TrimStart('0'));

        #endregion

    }

}
