// The transaction page: pending and approved LOGVERIFICATION rows, their preview, approval and resend.
namespace RailwayCautionAlertApp.Tests;

/// <summary>
/// Seeds LOGVERIFICATION transaction rows through the API and checks the /transaction page: the
/// pending grid, the preview modal, approval, the Approved tab with its resend, and a direct link
/// to a single row. PendingAsync posts each row with StatusId 0 and a PrimaryInfo JSON built from
/// the given id. The id's last four characters also form the Credit Limit, so every value checked
/// on screen traces back to the id.
/// </summary>
public class TransactionTests : PageTest
{
    /// <summary>Makes a pending LOGVERIFICATION row whose ID and customer are <paramref name="id"/>; answers its row Id.</summary>
    async Task<string> PendingAsync(string id) => (await ApiAsync("api/transactionparam/save", new { Id = 0, ParamTypeId = 18, Code = "~T~", Name = id, StatusId = 0,
        PrimaryInfo = $"{{\"ID\":\"{id}\",\"Customer Name\":\"{id}\",\"CR Number\":\"CR-9\",\"Finance\":{{\"Credit Limit\":\"5{id[^4..]}\",\"Terms\":\"30 days\"}},\"Bank Info\":{{\"Bank Name\":\"First Bank\"}}}}" }))!["Id"]!.ToString();

    [Fact]
    public async Task Pending_ApprovedThroughPreview_MovesToApproved_AndResends()
    {
        var (a, b) = (Unique("T-"), Unique("T-"));
        await PendingAsync(a);
        await PendingAsync(b);
        // Rows are seeded through ApiAsync's own admin client, so signing in only sets the page's
        // user.
        await SignInAsync();
        var cut = Open("/transaction");
        // For an id ending "ab12", the Credit Limit is "5ab12". The row text then runs CR-9,
        // 5ab12, First Bank, 30 days with no separators.
        cut.WaitForAssertion(() => Assert.Contains($"CR-95{a[^4..]}First Bank30 days", Row(cut, a).TextContent));
        Assert.Contains(b, cut.Markup);

        ClickInRow(cut, a, "View");
        Assert.Contains($"ID{a}", cut.Find(".modal-body").TextContent);
        // Submitting the preview approves the row: a leaves the pending table while b stays.
        Click(cut, "Submit");
        cut.WaitForAssertion(() => Assert.DoesNotContain(a, cut.Find("table").TextContent));
        Assert.Contains(b, cut.Find("table").TextContent);

        // The Approved tab shows a but not the still-pending b.
        Click(cut, "Approved");
        cut.WaitForAssertion(() => Assert.Contains(a, cut.Find("table").TextContent));
        Assert.DoesNotContain(b, cut.Find("table").TextContent);
        ClickInRow(cut, a, "Resend");
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll(".toast-body"), x => x.TextContent.StartsWith("Email status has been updated")));
    }

    [Fact]
    public async Task Link_OpensThatRowsPreview_EvenWhenNotInTheListedTab()
    {
        var id = Unique("T-");
        var rowId = await PendingAsync(id);
        // Posts only Id and StatusId 1, so the row is no longer pending.
        await ApiAsync("api/transactionparam/save", new { Id = int.Parse(rowId), StatusId = 1 });
        await SignInAsync();
        // The row Id in the URL opens its preview directly, whichever tab is listed.
        var cut = Open("/transaction/" + rowId);
        cut.WaitForAssertion(() => Assert.Contains($"ID{id}Customer Name{id}", cut.Find(".modal-body").TextContent));
        // Nested Finance values show in the modal as well, as label followed by value.
        Assert.Contains($"Credit Limit5{id[^4..]}", cut.Find(".modal-body").TextContent);
    }
}
