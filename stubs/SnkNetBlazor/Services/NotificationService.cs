// Stand-in for the maker's Blazor framework: messages shown to the user by NotificationOutlet.
namespace SnkNetBlazor.Notification;

public record Notice(string Text, bool IsError);

public class NotificationService
{
    public List<Notice> Items { get; } = new();
    public event Action OnChange;

    public void ShowMessage(string text) => Add(new Notice(text, false));

    public void ShowError(string text) => Add(new Notice(text, true));

    public void Remove(Notice notice)
    {
        Items.Remove(notice);
        OnChange?.Invoke();
    }

    void Add(Notice notice)
    {
        Items.Add(notice);
        OnChange?.Invoke();
    }
}
