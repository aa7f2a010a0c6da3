# Newer Windows 11 builds ship WMIC as an optional capability that is not installed.
# Installs it, or removes it with -Uninstall; exits 0 only when it reached that state.
param([switch]$Uninstall)
$name = 'WMIC~~~~'
try {
    if ($Uninstall) {
        Write-Host "Removing $name..."
        Remove-WindowsCapability -Online -Name $name -ErrorAction Stop | Out-Null
        $want = 'NotPresent'
    } else {
        Write-Host "Installing $name..."
        Add-WindowsCapability -Online -Name $name -ErrorAction Stop | Out-Null
        $want = 'Installed'
    }
    $state = (Get-WindowsCapability -Online -Name $name -ErrorAction Stop).State
} catch {
    Write-Host $_.Exception.Message
    exit 1
}
Write-Host "State: $state"
if ("$state" -eq $want) { exit 0 }
exit 1
